/*
 * Each frame, while the "UseMicrophone" preference is 1, this records looping audio from the first
 * microphone, takes the largest squared sample of the latest 128, maps it to 0..1 and scales it by
 * "MicSensitivity" into the static volume. At 0.3 or more, with movement enabled and over a second
 * since the last one, it spawns an echo sized volume times 10.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MicrophoneInput : MonoBehaviour
{
	int samples  = 128;
	bool initialized = false;

	public static float volume = 0;
	public static float micVolume = 0;

	string micName;
	AudioClip clip;
	float timer;
	float sensitivity;

	void Update ()
	{
        timer += Time.deltaTime;
		
		StartMic();

		sensitivity = PlayerPrefs.GetFloat("MicSensitivity");

        if (initialized)
        {
            micVolume = MaxLevel();
            // Example: a level of 0.0005 maps to about 0.5, then is multiplied by sensitivity.
            volume = Normalize(micVolume) * sensitivity;

            if (PlayerMovement.playerMovementEnabled == true && timer > 1f && volume >= 0.3f)
            {
                GetComponent<EchoAttributes>().echoRange = volume * 10;
                GetComponent<EchoAttributes>().Spawn();

                timer = 0;
            }
        }
	}

	public void StartMic()
	{
        if (PlayerPrefs.GetInt("UseMicrophone") == 1)
        {
            if (!initialized && Microphone.devices.Length > 0)
            {

                micName = Microphone.devices[0];

                clip = Microphone.Start(micName, true, 999, 44100);
                initialized = true;
            }
        }
        else
        {
            if (initialized)
            {
                StopMic();
            }
        }
	}

    private void StopMic()
    {
        Microphone.End(micName);
        initialized = false;
    }

	float Normalize (float f)
	{
		return Mathf.InverseLerp(0.000001f, 0.001f, f);
	}

	float MaxLevel()
	{
		float max = 0;
		float[] waveData = new float[samples];
		// Reading ends before the write position and returns 0 until enough samples exist.
		int micPosition = Microphone.GetPosition(null) - (samples + 1);
		if (micPosition < 0)
			return 0;
		clip.GetData(waveData, micPosition);
		for (int i = 0; i < samples; i++)
		{
			// Squaring lets negative swings count as loudness.
			float wavePeak = waveData[i] * waveData[i];
			if (max < wavePeak)
			{
				max = wavePeak;
			}
		}
		return max;
	}

	private void OnEnable()
	{
		StartMic();
	}

	private void OnDisable()
	{
		StopMic();
	}

	private void OnDestroy()
	{
		StopMic();
	}

	private void OnApplicationFocus(bool focus)
	{
		if(focus && !initialized)
   			StartMic();

		if(!focus)
		StopMic();
	}
}
