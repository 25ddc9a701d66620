/*
 * Fades a chalkboard sprite in: show_me turns it on and Update lerps its color toward opaque
 * white, while hide_me snaps it to transparent and turns it off.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class ChalkBoardAI : MonoBehaviour
{
    public tk2dSprite _board;
    public bool _showing;

    public void Start()
    {
        hide_me();
    }

    public void Update()
    {
        // Each frame closes about 10·deltaTime of the remaining gap. At 60 fps that is about a
        // sixth per frame, so the board is nearly opaque within half a second.
        if (_showing) {_board.color = Color.Lerp(_board.color, new Color(1,1,1,1),Time.deltaTime*10);}
    }

    public void hide_me()
    {
        _showing = false;
        // Transparent black is where the next fade starts, so every show_me fades in from
        // invisible.
        _board.color = new Color(0,0,0,0);
        _board.gameObject.active = false;
    }

    public void show_me()
    {
        _board.gameObject.active = true;
        _showing = true;
    }
}
