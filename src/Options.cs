/*
 * Loads saved settings from PlayerPrefs into the sliders and toggles at Start. Each frame it
 * writes the controls' current values back under the same keys, applies the master volume to
 * AudioListener and refreshes the value labels. OpenOptions and CloseOptions show and hide the
 * options panel through the parent UIManager, and swap it with the pause panel while the game is
 * paused. The static active flag is read by Pause and UIManager. While the panel is active, the
 * listed materials' shadow texture follows the look toggle.
 */
using UnityEngine;
using UnityEngine.UI;



public class Options : MonoBehaviour
{
    /// <summary>
    /// Each slider's first child must carry a Text label, which Start caches. The micSensitivity
    /// slider's third child must carry an Image.
    /// </summary>
    public Slider xSlider, ySlider, volumeSlider, micSensitivity;
    public Toggle crouch, microphone, differentLook;

    private UIManager ui;
    private Text mouseX, mouseY, volume, micvolume;
    /// <summary>
    /// True between OpenOptions and CloseOptions. While it is set, Pause ignores Esc for unpausing
    /// and UIManager ignores Info.
    /// </summary>
    public static bool active;
    public static bool returnedToPause = false;

    /// <summary>
    /// These materials get tex1 when the saved look is 0 and tex2 when it is 1.
    /// </summary>
    public Material[] mat;
    public Texture tex1, tex2;

    void Start()
    {
        ui = GetComponentInParent<UIManager>();
        ui.options.SetActive(false);

        // These defaults apply when a key was never saved: sensitivity 3 on both axes, volume 1,
        // mic sensitivity 0.5, toggle crouch on, microphone off, look 0.
        xSlider.value = PlayerPrefs.GetFloat("MouseX", 3f);
        ySlider.value = PlayerPrefs.GetFloat("MouseY", 3f);
        volumeSlider.value = PlayerPrefs.GetFloat("MasterVolume", 1);
        micSensitivity.value = PlayerPrefs.GetFloat("MicSensitivity", 0.5f);
        if (PlayerPrefs.GetInt("ToggleCrouch", 1) == 1)
        {
            crouch.isOn = true;
        }
        else
        {
            crouch.isOn = false;
        }
        if (PlayerPrefs.GetInt("UseMicrophone", 0) == 1)
        {
            microphone.isOn = true;
        }
        else
        {
            microphone.isOn = false;
        }
        if (PlayerPrefs.GetInt("CurrentLook", 0) == 1)
        {
            differentLook.isOn = true;
        }
        else
        {
            differentLook.isOn = false;
        }

        // Update uses these cached labels, so Start must run first, and each label's Text must
        // stay at child index 0.
        mouseX = xSlider.transform.GetChild(0).GetComponent<Text>();
        mouseY = ySlider.transform.GetChild(0).GetComponent<Text>();
        volume = volumeSlider.transform.GetChild(0).GetComponent<Text>();
        micvolume = micSensitivity.transform.GetChild(0).GetComponent<Text>();
    }

    void Update()
    {
        // Writing every frame keeps these keys equal to the controls, so scripts that read them
        // see a change in the same frame.
        PlayerPrefs.SetFloat("MouseX", xSlider.value);
        PlayerPrefs.SetFloat("MouseY", ySlider.value);
        PlayerPrefs.SetFloat("MasterVolume", volumeSlider.value);
        PlayerPrefs.SetFloat("MicSensitivity", micSensitivity.value);

        if (crouch.isOn)
        {
            PlayerPrefs.SetInt("ToggleCrouch", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ToggleCrouch", 0);
        }
        if (microphone.isOn)
        {
            PlayerPrefs.SetInt("UseMicrophone", 1);
            // The sensitivity slider is visible only while the microphone toggle is on.
            micSensitivity.gameObject.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("UseMicrophone", 0);
            micSensitivity.gameObject.SetActive(false);
        }
        if (differentLook.isOn)
        {
            PlayerPrefs.SetInt("CurrentLook", 1);
        }
        else
        {
            PlayerPrefs.SetInt("CurrentLook", 0);
        }

        // This reads back the value stored above, so it equals volumeSlider.value. For example, a
        // slider at 0.75 gives a listener volume of 0.75.
        AudioListener.volume = PlayerPrefs.GetFloat("MasterVolume", 1);
        mouseX.text = xSlider.value.ToString();
        mouseY.text = ySlider.value.ToString();
        // The volume 0.756 becomes 75.6 and shows as "76%". A mic value of 0.46 shows as "0.5"
        // through F1.
        volume.text = (volumeSlider.value * 100).ToString("F0") + "%";
        micvolume.text = micSensitivity.value.ToString("F1");

        micSensitivity.transform.GetChild(2).GetComponent<Image>().fillAmount = MicrophoneInput.volume;

        // Textures are refreshed only while the panel is open, so a toggle change shows at once,
        // and the last choice stays on the materials after closing.
        if (active)
        {
            TryDifferentLook();
        }
    }



    public void OpenOptions()
    {
        active = true;
        // The pause panel is hidden only when the game is paused, so the options panel takes its
        // place instead of stacking over it.
        ui.options.SetActive(true);
        if (Pause.gamePaused)
        {
            ui.pause.SetActive(false);
        }
    }

    public void CloseOptions()
    {
        ui.options.SetActive(false);
        active = false;
        // returnedToPause makes this return to pause run once per close, and Pause sets it back
        // to false after options open. Clearing optionsSelected lets Pause select the options
        // entry again next time.
        if (Pause.gamePaused && returnedToPause == false)
        {
            Pause.optionsSelected = false;
            ui.pause.SetActive(true);
            // Hands EventSystem focus back to the pause panel's child at index 1, the same entry
            // Pause focuses when pausing.
            ui.es.SetSelectedGameObject(ui.pause.transform.GetChild(1).gameObject);
            ui.es.firstSelectedGameObject = ui.pause.transform.GetChild(1).gameObject;

            returnedToPause = true;
        }
    }

    public void TryDifferentLook()
    {
        for (int i = 0; i < mat.Length; i++)
        {
            mat[i].EnableKeyword("_ShadowTex");
            // GetInt has no default here, so an unsaved key reads 0 and picks tex1.
            if (PlayerPrefs.GetInt("CurrentLook") == 1)
            {
                mat[i].SetTexture("_ShadowTex", tex2);
            }
            else
            {
                mat[i].SetTexture("_ShadowTex", tex1);
            }
        }
    }


}
