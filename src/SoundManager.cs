using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sound manager.
/// Responsible for playing SFX and maintaining state of BGMs.
/// </summary>
public class SoundManager : MonoBehaviour 
{
	public AudioSource[] sfx;

	public AudioSource[] bgm;

	public float minAlpha;
	public float minScale;
	public float minIntensity;
	public float[] samples;
	public int sampleStart;
	public int sampleEnd;
	public Light lightSource;
	public Image rays;
	private Color raysColor;

	private bool enableVizualizer;

	/// <summary>
	/// Plays the correct sound.
	/// </summary>
	public void PlayCorrectSound()
	{
		// The order of the sfx array is fixed: 0 is correct, 1 is wrong, 2 is applause. The same
		// index order applies to bgm: 0 is menu music, 1 is gameplay music.
		sfx[0].Play();
	}

	/// <summary>
	/// Plays the wrong sound.
	/// </summary>
	public void PlayWrongSound()
	{
		sfx[1].Play();
	}

	/// <summary>
	/// Plays the applause sound.
	/// </summary>
	public void PlayApplauseSound()
	{
		sfx[2].Play();
	}

	/// <summary>
	/// Plays the menu music.
	/// </summary>
	public void PlayMenuMusic()
	{
		bgm[0].Play();
	}

	/// <summary>
	/// Plays the gameplay music.
	/// </summary>
	public void PlayGameplayMusic()
	{
		bgm[0].Stop();
		bgm[1].Play();
		enableVizualizer = true;
	}

	void Start () 
	{
		enableVizualizer = false;
		raysColor = rays.color;
		// The spectrum length must be a power of two between 64 and 8192, and sampleEnd must not
		// go past 64.
		samples = new float[64];
	}

	/// <summary>
	/// Maps the sound vaues to light's intensitty and alpha.
	/// </summary>
	void Update () 
	{
		if(enableVizualizer)
		{
			bgm[1].GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);
			int i;

			float spectrumSum = 0f;

			// This count is sampleStart minus sampleEnd, which is negative when start is below
			// end. Multiplying by -10 below turns the average back into a positive value, 10 times
			// larger.
			int sampleCount = sampleStart-sampleEnd;

			for (i = sampleStart; i < sampleEnd; i++) 
			{
				spectrumSum += samples[i];
			}

			// Example: a sum of 0.2 over 4 bins gives (0.2 / -4) * -10 = 0.5. With minAlpha 0.2,
			// the alpha then becomes 0.2 + 0.5 * 0.8 = 0.6.
			float rawSpectrumValue = (spectrumSum/sampleCount) * -10;

			raysColor = rays.color;
			raysColor.a = minAlpha + rawSpectrumValue * (1f-minAlpha);

			rays.transform.localScale = Vector2.one * (minScale + rawSpectrumValue * (1f-minScale));
			lightSource.intensity = minIntensity + rawSpectrumValue * (1f-minIntensity);

			rays.color = raysColor;
		}
	}

    /// <summary>
    /// Mute all SFX and BGMs
    /// </summary>
	public void DisableAllSounds()
	{
		// Sounds are muted by setting volume to zero rather than stopping them, so music keeps its
		// playback position.
		if(bgm.Length > 0)
		{
			foreach(AudioSource audio in bgm)
				audio.volume = 0;
		}

		if(sfx.Length > 0)
		{
			foreach(AudioSource audio in sfx)
				audio.volume = 0;
		}
	}

    /// <summary>
    /// Unmute all SFX and BGMs
    /// </summary>
	public void EnableAllSounds()
	{
		if(bgm.Length > 0)
		{
			foreach(AudioSource audio in bgm)
				audio.volume = 1f;
		}

		if(sfx.Length > 0)
		{
			foreach(AudioSource audio in sfx)
				audio.volume = 1f;
		}
	}
}
