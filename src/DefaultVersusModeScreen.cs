using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

/// <summary>
/// Versus-mode selection screen driven by the default menu navigation; cancel returns to the main
/// menu.
/// </summary>
public class DefaultVersusModeScreen : VersusModeScreen {
	
	public AudioClip onLoadSound;
	public AudioClip music;
	public AudioClip selectSound;
	public AudioClip cancelSound;
	public AudioClip moveCursorSound;
	public bool stopPreviousSoundEffectsOnLoad;
	public float delayBeforePlayingMusic = 0.1f;

    public override void DoFixedUpdate () {
		base.DoFixedUpdate ();
		
		DefaultNavigationSystem (moveCursorSound, selectSound, cancelSound, GoToMainMenu);
	}

	public override void OnShow () {
		base.OnShow ();
		
		// Highlights the first selectable option on every show, so cursor navigation always has a
		// starting point.
		HighlightOption (FindFirstSelectable (), null);
		
		// Plays the music if it is set.
		if (music != null) {
			UFE.DelayLocalAction(delegate() {
				UFE.PlayMusic(music);
			}, delayBeforePlayingMusic);
		}

		// Stops all previous sound effects if it is set to do so.
		if (stopPreviousSoundEffectsOnLoad) {
			UFE.StopSounds();
		}
		
		// Plays a sound effect when this screen loads.
		if (onLoadSound != null) {
			UFE.DelayLocalAction(delegate() {
				UFE.PlaySound(onLoadSound);
			}, delayBeforePlayingMusic);
		}
	}
}
