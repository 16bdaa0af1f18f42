/*
 * Drives the main menu: each button handler shows one panel held by the parent UIManager, hides
 * the others and gives focus to that panel's child at index 1. A separate list of buttons works as
 * a carousel with one visible at a time, stepped by LeftButton and RightButton. NewGame resets the
 * saved progress in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private List<Button> buttons = new List<Button>();

    /// <summary>
    /// Index of the one carousel button currently shown; the two step methods keep it between 0 and
    /// buttons.Count - 1.
    /// </summary>
    private int buttonCount = 0;
    private UIManager ui;

    void Start()
    {
        ui = GetComponentInParent<UIManager>();
        // CloseMenus reads ui, so it can only run after GetComponentInParent has found the
        // UIManager.
        CloseMenus();
    }

    public void NewGame()
    {
        PlayerPrefs.SetInt("CurrentObjective", 0);
        PlayerPrefs.SetFloat("PlayerX", 0f);
        PlayerPrefs.SetFloat("PlayerY", 2f);
        PlayerPrefs.SetFloat("PlayerZ", 0f);
        PlayerPrefs.SetInt("CurrentLevel", 2);
        PlayerPrefs.SetInt("Checkpoint", -1);
        // Also lowers LevelUnlocked to 2, so LevelSelect will show only its first entry.
        PlayerPrefs.SetInt("LevelUnlocked", 2);
    }

    public void LeftButton()
    {
        if(buttonCount > 0)
        {
            buttons[buttonCount].gameObject.SetActive(false);
            buttonCount--;
            buttons[buttonCount].gameObject.SetActive(true);
        }
    }

    public void RightButton()
    {
        // With three buttons and the index at 2 this does nothing; from 0 it hides button 0 and
        // shows button 1.
        if(buttonCount != buttons.Count - 1)
        {
            buttons[buttonCount].gameObject.SetActive(false);
            buttonCount++;
            buttons[buttonCount].gameObject.SetActive(true);
        }
    }

    public void About()
    {
        ui.about.SetActive(true);
        ui.es.SetSelectedGameObject(ui.about.transform.GetChild(1).gameObject);
        ui.es.firstSelectedGameObject = ui.about.transform.GetChild(1).gameObject;

        ui.mainMenu.SetActive(false);
        ui.options.SetActive(false);
        ui.levelSelect.SetActive(false);
    }

    public void Optionss()
    {
        ui.options.SetActive(true);
        ui.es.SetSelectedGameObject(ui.options.transform.GetChild(1).gameObject);
        ui.es.firstSelectedGameObject = ui.options.transform.GetChild(1).gameObject;

        ui.about.SetActive(false);
        ui.mainMenu.SetActive(false);
        ui.levelSelect.SetActive(false);

        // Options.active is raised here and lowered in CloseMenus, the only two places in this
        // class that change it.
        Options.active = true;
    }

    public void LevelSelect()
    {
        ui.levelSelect.SetActive(true);
        ui.es.SetSelectedGameObject(ui.levelSelect.transform.GetChild(1).gameObject);
        ui.es.firstSelectedGameObject = ui.levelSelect.transform.GetChild(1).gameObject;

        ui.about.SetActive(false);
        ui.mainMenu.SetActive(false);
        ui.options.SetActive(false);
    }

    public void Confirm()
    {
        ui.confirm.SetActive(true);
        ui.es.SetSelectedGameObject(ui.confirm.transform.GetChild(1).gameObject);
        ui.es.firstSelectedGameObject = ui.confirm.transform.GetChild(1).gameObject;

        ui.about.SetActive(false);
        ui.mainMenu.SetActive(false);
        ui.options.SetActive(false);
        ui.levelSelect.SetActive(false);
    }

    public void CloseMenus()
    {
        // Returns to the main panel and hides every other panel; apart from Confirm itself, this
        // is the only handler that hides the confirm panel.
        ui.mainMenu.SetActive(true);
        ui.es.SetSelectedGameObject(ui.mainMenu.transform.GetChild(1).gameObject);
        ui.es.firstSelectedGameObject = ui.mainMenu.transform.GetChild(1).gameObject;

        ui.about.SetActive(false);
        ui.options.SetActive(false);
        ui.levelSelect.SetActive(false);
        ui.confirm.SetActive(false);
        Options.active = false;
    }
}
