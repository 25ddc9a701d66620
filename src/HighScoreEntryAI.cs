/*
 * The initials entry of a top-five score. GameSummaryAI.check_top_five turns it on, calls show_me
 * and then sets _place (1 to 5), _score and _badgeID. Typed letters (at most three, backspace takes
 * one back) show on _initialsText. A tap on the DONE button writes the row into the table at
 * _place, moving the rows below it down one (the fifth drops off), and hands back to
 * GameSummaryAI.done_entering_high_score, which reads _initials.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HighScoreEntryAI : MonoBehaviour {

	public int _place;
	public int _score;
	public string _badgeID;
	public string _initials = "";
	public tk2dTextMesh _initialsText;
	public GameSummaryAI _gameSummary;
	public Camera _cam;
	public bool _entering;

	public virtual void show_me () {
		_cam = Camera.main;
		_initials = "";
		_entering = true;
		show_initials();
	}

	public virtual void Update () {
		if (!_entering)
			return;
		bool changed = false;
		foreach (char c in Input.inputString) {
			if (c == '\b') {
				if (_initials.Length > 0) {
					_initials = _initials.Substring(0, _initials.Length - 1);
					changed = true;
				}
			}
			else if (_initials.Length < 3) {
				// Plain letters only, kept in capitals like the table's seeded rows.
				char letter = char.ToUpperInvariant(c);
				if (letter >= 'A' && letter <= 'Z') {
					_initials += letter;
					changed = true;
				}
			}
		}
		if (changed)
			show_initials();

		if (Input.GetMouseButtonDown(0)) {
			Vector3 pos = _cam.ScreenToWorldPoint(Input.mousePosition);
			Collider[] hits = Physics.OverlapSphere(pos, 5);
			foreach (Collider hit in hits) {
				if (hit && hit.transform.name == "DONE") {
					_entering = false;
					save_row();
					_gameSummary.done_entering_high_score();
					return;
				}
			}
		}
	}

	public virtual void show_initials () {
		_initialsText.text = _initials;
		_initialsText.Commit();
	}

	/// <summary>
	/// Rows count from 1 (the best) to 5, as MainMenuAI seeds them.
	/// </summary>
	public virtual void save_row () {
		if (_place < 1 || _place > 5)
			return;
		for (int i = 5; i > _place; i--) {
			PlayerPrefs.SetString("initials score_" + i, PlayerPrefs.GetString("initials score_" + (i - 1)));
			PlayerPrefs.SetInt("high score_" + i, PlayerPrefs.GetInt("high score_" + (i - 1)));
			PlayerPrefs.SetString("badge_" + i, PlayerPrefs.GetString("badge_" + (i - 1)));
		}
		PlayerPrefs.SetString("initials score_" + _place, _initials);
		PlayerPrefs.SetInt("high score_" + _place, _score);
		PlayerPrefs.SetString("badge_" + _place, _badgeID);
		PlayerPrefs.Save();
	}
}
