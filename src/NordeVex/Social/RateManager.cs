/*
 * Shows a store-rating dialog through DockyardUtils and keeps the player's answer and the time of
 * the last prompt in PlayerPrefs. Awake registers the singleton, loads or stores the saved answer,
 * restores the last prompt time and turns the chosen interval preset into ticks. isRatePromptTime
 * compares the ticks elapsed since the last prompt with that interval. showRatePopup stamps a new
 * prompt time each time it shows the dialog. RateDialogButtonPress takes a button id string and
 * stores the answer.
 */
using UnityEngine;
using NordeVex.Util;

namespace NordeVex.Social{
	public class RateManager : MonoBehaviour {

		public enum RateInterval{
			CUSTOM,
			HOURLY,
			DAILY,
			WEEKLY
		}

		public static bool HasInstance{
			get{
				return Instance != null;
			}
		}
		public static  RateManager Instance    {get; protected set;}
		private const string RATE_KEY = "RateSelection";
		private const string LAST_PROMPT_KEY = "LastRatePrompt";

		private const int NEVER_RATE = -1;
		private const int PRESSED_RATE = 1;
		private const int DISMISSED = 0;

		//Bundle Id
		public  string m_bundle_id;

		//Bundle ID for IOS
		public  string m_apple_id;

		//The amount of time between popups in Ticks
		public  long m_rate_interval;

		//The time of last popup in Ticks
		public long m_last_prompt;

		//Popup Title
		public  string m_title = "Rate Us!";
		//Popup Body
		public  string m_body = "Thank you for playing! Please take the time to rate us in the store.";

		//Dont ask again for this one
		public  string m_cancel = "Never";

		//Rate Now
		public  string m_confirm = "Rate";

		//Ask sometime later
		public  string m_later = "Later";

		//Interval for showing popup
		public  RateInterval m_interval = RateInterval.DAILY;


		private int m_rate_value;




		void Awake(){
			Instance = this;

			//Have we rated before?
			if (PlayerPrefs.HasKey (RATE_KEY)) {

				m_rate_value = PlayerPrefs.GetInt (RATE_KEY);

			} else {

				// On first run the default 0 is stored, so later launches take the read branch.
				PlayerPrefs.SetInt(RATE_KEY, m_rate_value);

			}

			loadLastRate ();

			// CUSTOM keeps whatever m_rate_interval the inspector set, and the other presets
			// overwrite it. Example: DAILY gives 864,000,000,000 ticks.
			if (m_interval == RateInterval.CUSTOM) {
				return;
			}
			if (m_interval == RateInterval.HOURLY) {
				m_rate_interval = System.TimeSpan.TicksPerDay/24;
			}

			if (m_interval == RateInterval.DAILY) {
				m_rate_interval = System.TimeSpan.TicksPerDay;
			}

			if (m_interval == RateInterval.WEEKLY) {
				m_rate_interval = System.TimeSpan.TicksPerDay * 7;
			}
		}

		protected void  loadLastRate(){
			// With no saved value the current time is used, so the first interval counts from the
			// first launch.
			string lastTime = PlayerPrefs.GetString (LAST_PROMPT_KEY, "" + System.DateTime.Now.Ticks);
			m_last_prompt = long.Parse(lastTime);
			//This will set the time to the first unseen prompt
			PlayerPrefs.SetString (LAST_PROMPT_KEY, "" + m_last_prompt);
		}

		public bool     isRatePromptTime(){
			// With an interval of 0, any moment after the last prompt counts as prompt time.
			return System.DateTime.Now.Ticks - m_last_prompt > m_rate_interval;
		}

		private void    recordPromptTime(){
			m_last_prompt = System.DateTime.Now.Ticks;
			PlayerPrefs.SetString (LAST_PROMPT_KEY, "" + m_last_prompt);
		}

		public void     showRatePopup(){
			showRatePopup (false);
		}

		public void     showRatePopup(bool forced){
			// Only a stored NEVER_RATE blocks the popup. forced bypasses it, and an earlier Rate
			// choice does not block it.
			if (!forced&&m_rate_value == NEVER_RATE) {
				return;
			}
			DockyardUtils.showRateDialog (m_title, m_body, m_cancel, m_confirm, m_later);

			recordPromptTime ();
		}

		public void     RateDialogButtonPress(string id){
			int button_id;
			// Button id 0 stores NEVER_RATE rather than DISMISSED, so it suppresses later unforced
			// popups. Other ids, including non-numeric ones, change nothing.
			if (int.TryParse (id, out button_id)) {
				//Rate Action
				if (button_id == PRESSED_RATE) {
					m_rate_value = PRESSED_RATE;
					PlayerPrefs.SetInt (RATE_KEY, m_rate_value);
					showStoreListing ();
				} else if (button_id == DISMISSED) {
					//Never Again
					m_rate_value = NEVER_RATE;
					PlayerPrefs.SetInt (RATE_KEY, m_rate_value);
				}
			}

		}

		public void     showStoreListing(){
			DockyardUtils.showAndroidStoreListing (m_bundle_id);
		}
	}
}
