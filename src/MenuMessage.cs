/*
 * Holds a next level name, menu state and go-to-menu flag; the properties wrap static fields, so
 * all instances share one set of values.
 */
using UnityEngine;

public class MenuMessage
{
	private static string _nextLevel;
	private static MainMenuManager.MenuStates _nextMenuState = MainMenuManager.MenuStates.Scores;
	private static bool _goToMenu = true;
	
	public MenuMessage()
	{
	}
	
	public string NextLevel
	{
		get { return _nextLevel; }
		set { _nextLevel = value; }
	}
	
	public MainMenuManager.MenuStates NextMenuState
	{
		get { return _nextMenuState; }
		set { _nextMenuState = value; }
	}
	
	public bool GoToMenu
	{
		get { return _goToMenu; }
		set { _goToMenu = value; }
	}
}
