/*
 * Shows a score graphic after a delay: InitialiseScoreBoard stores the time, position and prefab,
 * Update polls the game clock and spawns the graphic once, and iTween fades and raises it before
 * Remove destroys both the copy and this object. InitialiseScoreBoard must come first; without it
 * the first Update finds no prefab and nothing is shown.
 */
using UnityEngine;
using System.Collections;

public class ScoreBoard : MonoBehaviour
{
	private float _showTime = 0.0f;
	private bool _isShowing = false;
	private Vector3 _position;
	private GameObject _scoreboard_graphic;
	private GameObject _go_scoreboard_graphic;

	public int rotationRange = 30;
	public float delay = 0.8f;
	public float timeDisplay = 1.6f;
	public float timeMoveUp = 2.0f;
	public float timeFadeOut = 0.4f;
	public float yMove = 5.0f;
	public iTween.EaseType easeTypeBoardOut = iTween.EaseType.linear;

	public void InitialiseScoreBoard(Vector3 position, GameObject scoreboard_graphic)
	{
		_showTime = FTCore.Instance.Time + delay;
		// The graphic sits one unit further along z than the given position.
		_position = new Vector3(position.x, position.y, position.z + 1);
		_scoreboard_graphic = scoreboard_graphic;
		// Clearing the flag lets a reinitialised board show again.
		_isShowing = false;
	}

	private void MakeScoreBoard()
	{
		GameObject container = GameManager.Instance.ScoreBoards;

		if (_scoreboard_graphic == null)
			return;

		_go_scoreboard_graphic = Object.Instantiate(_scoreboard_graphic);
		_go_scoreboard_graphic.transform.position = _position;
		_go_scoreboard_graphic.transform.parent = container.transform;

		// Scale to scoreboard object scale
		Vector3 scale = _go_scoreboard_graphic.transform.localScale;
		// Multiplies component-wise, so a prefab scale of (1,1,1) and this object's (2,2,1) give
		// (2,2,1).
		scale.Scale(transform.localScale);
		_go_scoreboard_graphic.transform.localScale = scale;

		// Rotate
		_go_scoreboard_graphic.transform.Rotate(0, 0, Random.Range(-rotationRange, rotationRange));

		// Fade out
		Hashtable fadeOutParams = new Hashtable();
		fadeOutParams.Add("time", timeFadeOut);
		// The fade waits timeDisplay seconds; with the defaults it ends 2.0 s after spawning, as
		// the 2.0 s move up does.
		fadeOutParams.Add("delay", timeDisplay);
		fadeOutParams.Add("alpha", 0);
		// Completion calls Remove on this object rather than the graphic, so both go when the fade
		// ends.
		fadeOutParams.Add("oncompletetarget", gameObject);
		fadeOutParams.Add("oncomplete", "Remove");
		fadeOutParams.Add("easetype", easeTypeBoardOut);
		iTween.FadeTo(_go_scoreboard_graphic, fadeOutParams);

		// Move up
		Hashtable moveupParams = new Hashtable();
		moveupParams.Add("time", timeMoveUp);
		moveupParams.Add("y", _position.y + yMove);
		moveupParams.Add("easetype", easeTypeBoardOut);
		iTween.MoveTo(_go_scoreboard_graphic, moveupParams);
	}

	public void Update()
	{
		// Uses FTCore's game clock, not Unity's Time; the flag stops the board being built twice.
		if (FTCore.Instance.Time >= _showTime && !_isShowing)
		{
			MakeScoreBoard();
			_isShowing = true;
		}
	}

	/// <summary>
	/// Reached by name through iTween's oncomplete message.
	/// </summary>
	private void Remove()
	{
		Object.Destroy(_go_scoreboard_graphic);
		Object.Destroy(gameObject);
	}
}
