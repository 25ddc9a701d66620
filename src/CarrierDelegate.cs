/*
 * Passes a tap on a carrier to the player object and then hides the carrier. Start decides the
 * role once: an object with a CarrierAI is not a giver, and any other object is a giver whose tap
 * reports the item id. The player is found by the "player_holder" tag on the first tap.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class CarrierDelegate : MonoBehaviour
{
    public int _type;
    public bool _isGiver;
    public CarrierAI _carrierScript;
    public CarrierBirdItemAI _carrierItemScript;
    public PlayerAI _playerScript;

    public void Start()
    {
        _carrierScript = (CarrierAI) this.GetComponent(typeof(CarrierAI));
        _carrierItemScript = (CarrierBirdItemAI) this.GetComponent(typeof(CarrierBirdItemAI));
        if (_carrierScript) { _isGiver = false; }
        else { _isGiver = true; }
    }

    public void handle_touch(int id)
    {
        if (this._isGiver)
        {
            if (!_playerScript) { _playerScript = (PlayerAI) GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI)); }
            _playerScript.rewardCarrierItem(id);
        }
        else
        {
            if (!_playerScript) { _playerScript = (PlayerAI) GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI)); }
            _playerScript.carrierBirdTapped(id,this.transform.position);
        }
        // Runs after the report in both branches, so the carrier disappears whatever its role.
        remove_me();
    }

    public void remove_me()
    {
        // Either script may be absent, so each is called only if Start found it.
        if (_carrierScript) { _carrierScript.remove_me();}
        if (_carrierItemScript) { _carrierItemScript.remove_me(); }
    }
}
