/*
 * Runs one match between the two kissers. It finds them at start and releases them together when
 * StartFight is called. Each frame it checks whether one has been pushed past its border or a
 * smooch has begun. EndGame switches off the touch and AI controllers, shows the win message and
 * sets done. After that, Update only counts down before revealing the rematch and character-select
 * buttons, whose handlers load a scene by name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
     private const string LEFT_WIN_MESSAGE = "LEFT PLAYER\nWINS THE KISS";
     private const string RIGHT_WIN_MESSAGE = "RIGHT PLAYER\nWINS THE KISS";

	Kisser left_kisser;
	Kisser right_kisser;

    public float left_border = -10f;
    public float right_border = 10f;
    /// <summary>
    /// Seconds between the end of the match and the buttons appearing; it is only counted down once
    /// done is set.
    /// </summary>
    private double restartCountdown = 2.0;
    public CanvasGroup buttonGroup;
    public TextSlammer winText;
    public LabelTongues[] labelTongues;

    private bool done;

	// Use this for initialization
	void Start ()
    {

        // The kisser facing right moves toward +x and so plays the left side; the one facing left
        // plays the right side. Start throws unless both are found, so later code uses them
        // without checks.
        var kissers = FindObjectsOfType(typeof(Kisser)) as Kisser[];
        foreach (Kisser k in kissers)
        {
            if (k.direction == Kisser.Direction.Right)
            {
                left_kisser = k;
            }
            else if (k.direction == Kisser.Direction.Left)
            {
                right_kisser = k;
            }
        }

		if (left_kisser == null || right_kisser == null)
		{
			throw new System.Exception ("Game manager could not find both kissers. Game cannot continue.");
		}
        SetButtonVisibility(false);
	}

	public void StartFight()
	{
		left_kisser.StartMovement ();
		right_kisser.StartMovement ();
    }

	public void EndGame(string message)
	{
        var touch_ctrl = FindObjectOfType(typeof(TouchController)) as TouchController;
        var ai_ctrl = FindObjectOfType(typeof(AIController)) as AIController;
        touch_ctrl.enabled = false;
        ai_ctrl.enabled = false;
        DisplayText(message);
        done = true;
    }

    public void Rematch()
    {
        Application.LoadLevel("level");
    }
    public void GoToCharacterSelect()
    {
        Application.LoadLevel("character_select");
    }

    private void SetButtonVisibility(bool visible)
    {
        buttonGroup.alpha = (visible) ? 1.0f : 0.0f;
        buttonGroup.blocksRaycasts = visible;
        buttonGroup.interactable = visible;
    }

	// Update is called once per frame
	void Update ()
    {
        if (done)
        {
            restartCountdown -= Time.deltaTime;
            if (restartCountdown < 0)
            {
                SetButtonVisibility(true);
            }
        }
        else
        {
            var pos = left_kisser.transform.position;
            if (pos.x < left_border)
            {
                EndGame(RIGHT_WIN_MESSAGE);
                left_kisser.Kill();
                right_kisser.EnterWinState();
            }
            if (right_kisser.transform.position.x > right_border )
            {
                EndGame(LEFT_WIN_MESSAGE);
                right_kisser.Kill();
                left_kisser.EnterWinState();
            }
            // Once the left kisser is in Smooch, the side that was smooched loses: if the left
            // kisser was smooched the right player wins, otherwise the left player does.
            if (left_kisser.GetState() == Kisser.State.Smooch)
            {
                EndGame(left_kisser.GetWasSmooched() ? RIGHT_WIN_MESSAGE : LEFT_WIN_MESSAGE);
            }
        }
    }

    void DisplayText(string message)
    {
        foreach (var lt in labelTongues)
            lt.SetVisible(true);
        winText.enabled = true;
        winText.SlamText(new string[] { message });
    }
}
