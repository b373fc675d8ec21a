/*
 * Captures the screen to a PNG under the persistent data path and opens a native share sheet
 * through DockyardUtils, with a message built from templates. The capture and the share sheet
 * build the same file path from m_screenshot_name, so the sheet attaches whatever ScreenShot last
 * saved.
 */
using UnityEngine;
using System.Collections;
using NordeVex.Util;

namespace NordeVex.Social{
	public class ShareSheetManager : MonoBehaviour {

		public static bool HasInstance{
			get{
				return Instance != null;
			}
		}

		public static ShareSheetManager Instance    {get; protected set;}

		public string m_title =  "Share via...";
		public string m_body = "{VALUE} is my new score! Check it out at {STORE}";
		public string m_subject =  "This is my subject";
		public string m_screenshot_name = "screenshot";
		public string m_store = "mygame.example";
		private string m_value = string.Empty;

		private const string STORE = "{STORE}";
		private const string VALUE = "{VALUE}";

		void Awake(){
			Instance = this;
		}

		public void     showShareSheet(){
			if (m_value == null) {
				m_value = string.Empty;
			}
			// Example: with m_value "120", the default body becomes "120 is my new score! Check it
			// out at mygame.example".
			string message = m_body.Replace (VALUE, m_value).Replace (STORE, m_store);
			DockyardUtils.showShareSheet (m_title, m_subject, message, Application.persistentDataPath+"/"+m_screenshot_name+".png",true);
		}

		public void     setValue(string value){
			m_value = value;
		}

		/// <summary>
		/// Static entry point that logs, instead of failing, when no instance has run Awake.
		/// </summary>
		public static void TakeScreenShot(){
			if (HasInstance) {
				Instance.ScreenShot ();
			} else {
				Debug.Log ("Could not take screen shot. ShareSheetManager Instance doesn't exist.");
			}
		}
		public void ScreenShot(){
			StartCoroutine(SaveScreenshot (Application.persistentDataPath+"/"+m_screenshot_name+".png"));
		}

		private 

		IEnumerator     SaveScreenshot(string filePath){

			// Waiting for the end of the frame lets ReadPixels copy the finished frame of the
			// whole screen.
			yield return new WaitForEndOfFrame ();

			var width = Screen.width;
			var height = Screen.height;
			var tex = new Texture2D (width, height, TextureFormat.RGB24, false);

			tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
			yield return null;

			var bytes = tex.EncodeToPNG ();

			System.IO.File.WriteAllBytes (filePath, bytes);
			DestroyObject (tex);
		}
	}
}
