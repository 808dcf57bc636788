using UnityEngine;
using UnityEngine.UI;
using Adic;
using Belrorel.Framework.Behaviours.Core;
using Belrorel.Framework.Services.Abstractions;
using Belrorel.ZombieDribble.Common.ValueObjects;

namespace Belrorel.ZombieDribble.Settings.Behaviours
{
  /// <summary>
  /// Change game configurations related to audio.
  /// </summary>
  public class AudioSetter : BaseBehaviour
  {
    /// <summary>
    /// Audio player wrapper.
    /// </summary>
    [Inject]
    public IAudioPlayer audioPlayer;
    
    /// <summary>
    /// Game configurations provider.
    /// </summary>
    [Inject, HideInInspector]
    public GameConfiguration configurations;

    [Header("Sound effects"), Tooltip("Audio image button.")]
    public Image sfx;

    [Tooltip("SFX on sprite.")]
    public Sprite sfxOn;

    [Tooltip("SFX off sprite")]
    public Sprite sfxOff;

    [Header("Music"), Tooltip("Music image button.")]
    public Image music;

    [Tooltip("Music on sprite.")]
    public Sprite musicOn;

    [Tooltip("Music off sprite.")]
    public Sprite musicOff;

    /// <summary>
    /// Start.
    /// </summary>
    override protected void Start()
    {
      base.Start();
      // Icons are synced to the stored flags on open; the mute state itself is not pushed to the
      // audio player here.
      SetSfxSprite();
      SetMusicSprite();
    }

    /// <summary>
    /// Toggle the sound effects state.
    /// </summary>
    public void ToggleSfxState()
    {
      // The stored flag is flipped first, and the new value is then handed to the audio player and
      // the icon, so all three stay in agreement.
      configurations.soundMuted = !configurations.soundMuted;
      audioPlayer.MuteSound(configurations.soundMuted);
      SetSfxSprite();
    }

    /// <summary>
    /// Toggle the music state.
    /// </summary>
    public void ToggleMusicState()
    {
      configurations.musicMuted = !configurations.musicMuted;
      audioPlayer.MuteMusic(configurations.musicMuted);
      SetMusicSprite();
    }

    /// <summary>
    /// Set the sfx sprite.
    /// </summary>
    private void SetSfxSprite()
    {
      // Muted shows the off sprite; sfx, sfxOn and sfxOff must all be assigned or this throws.
      if(configurations.soundMuted)
      {
        sfx.sprite = sfxOff;
      }
      else
      {
        sfx.sprite = sfxOn;
      }
    }

    /// <summary>
    /// Set the music sprite.
    /// </summary>
    private void SetMusicSprite()
    {
      if(configurations.musicMuted)
      {
        music.sprite = musicOff;
      }
      else
      {
        music.sprite = musicOn;
      }
    }
  }
}
