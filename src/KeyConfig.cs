/*
 * Loads movement key bindings from PlayerPrefs, lets a clicked button capture the next key press,
 * and writes the bindings back on Save. Change marks a button as current and highlights it. OnGUI
 * then stores the next key event under that button's name and restores the button's colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KeyConfig : MonoBehaviour {

    private Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> ();

    public Text forward;
    public Text back;
    public Text left;
    public Text right;
    public Text crouch;

    private GameObject current;

    Color32 normal = new Color32(39, 171, 249, 255);
    Color32 selected = new Color32(239, 116, 36, 255);

    // Start is called before the first frame update
    void Start() {

        // Saved values are key names. W, S, A and D are used when nothing is stored, and
        // Enum.Parse throws on a name that is not a KeyCode.
        keys.Add("Forward", (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Forward", "W")));
        keys.Add("Back", (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Back", "S")));
        keys.Add("Left", (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Left", "A")));
        keys.Add("Right", (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Right", "D")));

        forward.text = keys["Forward"].ToString();
        back.text = keys["Back"].ToString();
        left.text = keys["Left"].ToString();
        right.text = keys["Right"].ToString();

    }

    private void OnGUI() {

        if (current != null) {

            Event e = Event.current;

            if (e.isKey) {

                // The button's GameObject name is the dictionary key, so it must match Forward,
                // Back, Left or Right. Any other name adds a new entry, which Save will also
                // write.
                keys[current.name] = e.keyCode;

                current.transform.GetChild(0).GetComponent<Text>().text = e.keyCode.ToString();
                current.GetComponent<Image>().color = normal;

                current = null;
                
            }

        }

    }

    public void Change(GameObject click) {

        if (current != null) {
            current.GetComponent<Image>().color = normal;
        }

        current = click;
        current.GetComponent<Image>().color = selected;
        
    }

    public void Save() {

        foreach (KeyValuePair<string, KeyCode> item in keys) {

            PlayerPrefs.SetString(item.Key, item.Value.ToString());

        }

        PlayerPrefs.Save();

    }

}
