/*
 * Fills a score card with the round's score and combo when the game leaves PLAYING, marking and
 * saving new bests. Bests are read from encrypted prefs in Start and written back when beaten. The
 * Set flag limits this to once per round and is cleared whenever PLAYING resumes.
 */
using UnityEngine;
using NordeVex.Encryption;

public class ScoreCardScript : GameStatePosition {

	GameObject ScoreObj;
	GameObject HScoreObj;
	GameObject NScoreObj;
	int LocalScore;
	bool NewScore;

	GameObject ComboObj;
	GameObject HComboObj;
	GameObject NComboObj;
	int LocalCombo;
	bool NewCombo;

	bool Set;

	// Use this for initialization
	protected override void Start () {

		base.Start ();

		//Set It all to the GUI Layer!!!

		for (int i = 0; i < this.transform.childCount; i++) {


			// Requires every direct child to have a Renderer; each one is moved to the GUI sorting
			// layer.
			this.transform.GetChild (i).GetComponent<Renderer> ().sortingLayerName = "GUI";
		}

		ScoreObj = this.transform.Find ("ScoreNumber").gameObject;
		HScoreObj = this.transform.Find ("HighScoreNumber").gameObject;
		NScoreObj = this.transform.Find ("NewScore").gameObject;

		ComboObj = this.transform.Find ("ComboNumber").gameObject;
		HComboObj = this.transform.Find ("HighComboNumber").gameObject;
		NComboObj = this.transform.Find ("NewCombo").gameObject;

		LocalScore = Encryption.ReadEncrypted<int> (GameManager.HIGH_SCORE_KEY, 0);
		// The best combo defaults to 1 and the best score to 0, so a combo counts as new only
		// above 1.
		LocalCombo = Encryption.ReadEncrypted<int> (GameManager.HIGH_COMBO_KEY, 1);
	}

	protected override void Update () {

		// Nothing is refreshed while the state is NONE, not even base.Update.
		if(m_manager.m_state == GameState.NONE)
		{
			return;
		}

		if (m_manager.m_state == GameState.PLAYING) {

			Set = false;

			base.Update();
			return;
		}

		if (!Set) {

			int score = m_manager.GetScore();
			int combo = m_manager.GetCombo();
			//Did we set a new high score?
			if (score > LocalScore) {

				NewScore = true;
				LocalScore = score;
				m_manager.m_highscore = m_manager.GetScore();
				Encryption.WriteEncrypted(GameManager.HIGH_SCORE_KEY, m_manager.GetScore().ToString());

			}

			if (combo > LocalCombo) {

				NewCombo = true;
				LocalCombo = combo;
				m_manager.m_highcombo = m_manager.GetCombo();
				Encryption.WriteEncrypted(GameManager.HIGH_COMBO_KEY, m_manager.GetCombo().ToString());

			}

			ScoreObj.GetComponent<TextMesh> ().text = "" + score;
			HScoreObj.GetComponent<TextMesh> ().text = "" + LocalScore;

			ComboObj.GetComponent<TextMesh> ().text = combo + "X";
			HComboObj.GetComponent<TextMesh> ().text = LocalCombo + "X";

			if (NewScore) {

				NScoreObj.GetComponent<Renderer>().enabled = true;
				NScoreObj.GetComponentInChildren<SpriteRenderer>().enabled = true;
				
			}else{

				NScoreObj.GetComponent<Renderer>().enabled = false;
				NScoreObj.GetComponentInChildren<SpriteRenderer>().enabled = false;

			}

			if (NewCombo) {
				
				NComboObj.GetComponent<Renderer>().enabled = true;
				NComboObj.GetComponentInChildren<SpriteRenderer>().enabled = true;
				
			}else{
				
				NComboObj.GetComponent<Renderer>().enabled = false;
				NComboObj.GetComponentInChildren<SpriteRenderer>().enabled = false;
				
			}

			// The NEW flags are cleared after display so the next round starts without them.
			NewScore = false;
			NewCombo = false;
			Set = true;

		}

		base.Update ();
	}

}
