using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types the current objective into the objective panel's Text one character at a time, then turns
/// itself off, so each new Info press types it again.
/// </summary>
public class TypeWriterText : MonoBehaviour
{
    public string[] objectives;
    public float delay = 0.05f;

    void OnEnable()
    {
        StartCoroutine(TypeText());
    }

    IEnumerator TypeText()
    {
        // The number is the one ObjectiveUpdate stores when an objective is picked up.
        string objective = objectives[PlayerPrefs.GetInt("CurrentObjective")];
        Text text = GetComponentInChildren<Text>();
        text.text = "";

        foreach (char letter in objective)
        {
            text.text += letter;
            yield return new WaitForSeconds(delay);
        }

        enabled = false;
    }
}
