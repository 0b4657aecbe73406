/*
 * Holds lists of speaker-and-line pairs, one list per kind of town dialogue, as plain data with no
 * logic.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CityCharData : MonoBehaviour {
    /// <summary>
    /// Serializable lets Unity store CharSerif entries inside these public lists; Multiline gives
    /// the line a multi-line text field in the inspector.
    /// </summary>
    [Serializable]
    public class CharSerif
    {
        //キャラクター名
        public string chara;
        //せりふ
        [Multiline]
        public string serif;
    }

    public List<CharSerif> charSerifLimit;
    public List<CharSerif> charSerifGreeting;
    public List<CharSerif> charSerifFacility;
    public List<CharSerif> charSerifArea;
    public List<CharSerif> charSerifLuce;
    public List<CharSerif> charSerifLuce2;
    public List<CharSerif> charSerifLuce3;
    public List<CharSerif> charSerifLuce4;
    public List<CharSerif> charSerifLuce5;
    public List<CharSerif> charSerifLuce6;
    public List<CharSerif> charSerifLuce7;
    public List<CharSerif> charSerifRenato;
    public List<CharSerif> charSerifMiranda;
}
