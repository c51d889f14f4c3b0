/*
 * Wraps an XACT audio engine, wave bank and sound bank as a game component. Cues play as one-shot
 * sounds, as unique sounds keyed by a tag so one entry per tag is tracked, or as a single music
 * track. Each Update, unless the game is paused in the guide, ticks the engine, moves the 3D
 * listener to the camera, re-applies positioning to 3D cues, and recycles finished cues' wrappers,
 * and their emitters when asked, into pools. Pause-state events pause or resume every tracked
 * sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using ObdaRix.View;

namespace ObdaRix.Sound
{
  public class SoundManager : GameComponent
  {
    /// <summary>
    /// Pooled wrapper around a playing cue; its fields are cleared before it goes back to
    /// soundPool.
    /// </summary>
    public class SoundElement
    {
      public Cue cue;
      public AudioEmitter emitter;
      public bool returnEmitterToPool;

      public string Name { get { return cue.Name; } }
    }

    private AudioEngine audioEngine;
    private SoundBank soundBank;
    private WaveBank waveBank;
    private Cue musicCue;
    private float soundVolume = 1f;
    private float musicVolume = 1f;

    private AudioListener listener = new AudioListener();

    private Stack<SoundElement> soundPool = new Stack<SoundElement>();
    private Stack<AudioEmitter> emitterPool = new Stack<AudioEmitter>();

    /// <summary>
    /// Maps each element to itself and serves as the set of playing one-shot elements.
    /// </summary>
    private Dictionary<SoundElement, SoundElement> cues;
    /// <summary>
    /// Playing a cue under a tag replaces any earlier entry for that tag.
    /// </summary>
    private Dictionary<string, SoundElement> uniqueCues;
    /// <summary>
    /// Finished entries are collected here and removed after enumeration, since a dictionary cannot
    /// change while it is enumerated.
    /// </summary>
    private List<SoundElement> cuesToRemove = new List<SoundElement>();
    private List<string> uniqueCuesToRemove = new List<string>();

    /// <summary>
    /// Categories that SoundVolume sets; the Music category is handled by MusicVolume.
    /// </summary>
    private static string[] soundCategories = new string[] { "Default", "UI", "Ambience" };

    public Cue CurrentMusic { get { return musicCue; } }
    public float SoundVolume
    {
      get
      {
        return soundVolume;
      }
      set
      {
        AudioCategory cat;
        foreach (string category in soundCategories)
        {
          try
          {
            // Each category is looked up on its own, so a missing one is skipped while the rest
            // still get the volume; if every lookup fails, soundVolume keeps its old value.
            cat = audioEngine.GetCategory(category);
            soundVolume = MathHelper.Clamp(value, 0f, 1f);
            cat.SetVolume(soundVolume);
          }
          catch (Exception)
          {
            // Probably just incorrect xact settings, don't worry about it
          }
        }
      }
    }
    public float MusicVolume
    {
      get
      {
        return musicVolume;
      }
      set
      {
        // This lookup is not wrapped, so a settings file without a Music category makes the setter
        // throw before musicVolume changes.
        AudioCategory cat = audioEngine.GetCategory("Music");
        musicVolume = MathHelper.Clamp(value, 0f, 1f);
        cat.SetVolume(musicVolume);
      }
    }

    public SoundManager(string settingsFile, string waveBankFile, string soundBankFile)
      : base(GameCore.Game)
    {
      // The engine comes first because both banks are built on it.
      audioEngine = new AudioEngine(settingsFile);

      if (audioEngine == null)
      {
        throw new ArgumentException("The audio engine could not be created.");
      }

      waveBank = new WaveBank(audioEngine, waveBankFile);

      if (waveBank == null)
      {
        throw new ArgumentException("The wave bank could not be created.");
      }

      soundBank = new SoundBank(audioEngine, soundBankFile);

      if (soundBank == null)
      {
        throw new ArgumentException("The sound bank could not be created.");
      }

      cues = new Dictionary<SoundElement, SoundElement>();
      uniqueCues = new Dictionary<string, SoundElement>();

      GameCore.PauseStateChange += OnPauseStateChange;
    }

    public void OnPauseStateChange(object sender, EventArgs e)
    {
      // Pauses only for the InGuide state; any other state resumes.
      PauseAll(GameCore.PauseState == PauseState.InGuide);
    }

    public AudioEmitter GetAudioEmitterFromPool()
    {
      if (emitterPool.Count > 0)
      {
        return emitterPool.Pop();
      }
      else
      {
        return new AudioEmitter();
      }
    }

    public void ReturnAudioEmitterToPool(AudioEmitter emitter)
    {
      if (emitter != null)
      {
        emitterPool.Push(emitter);
      }
    }

    private SoundElement CreateSoundElement(Cue cue, AudioEmitter emitter, bool returnEmitterToPool)
    {
      // Reuses a pooled wrapper when one is free.
      SoundElement element = (soundPool.Count > 0) ? soundPool.Pop() : new SoundElement();
      element.cue = cue;
      element.emitter = emitter;
      element.returnEmitterToPool = returnEmitterToPool;

      if (emitter != null)
      {
        // The callers apply positioning before Play, so a 3D cue starts already placed at its
        // emitter.
        Apply3D(ref element);
      }

      return element;
    }

    public Cue GetCue(string cueName)
    {
      return soundBank.GetCue(cueName);
    }

    public void PlayCue(string cueName)
    {
      PlayCue3D(cueName, null, false);
    }
    public void PlayCue3D(string cueName, AudioEmitter emitter)
    {
      PlayCue3D(cueName, emitter, false);
    }
    /// <summary>
    /// A null emitter plays the cue without 3D positioning.
    /// </summary>
    public void PlayCue3D(string cueName, AudioEmitter emitter, bool returnEmitterToPool)
    {
      Cue cue = GetCue(cueName);
      if (cue != null)
      {
        SoundElement element = CreateSoundElement(cue, emitter, returnEmitterToPool);

        cue.Play();

        cues.Add(element, element);
      }
    }

    public bool IsPlayingUniqueCue(string idTag)
    {
      // Checks membership first, so an unknown tag gives false.
      return uniqueCues.ContainsKey(idTag) && uniqueCues[idTag].cue.IsPlaying;
    }
    public void PlayUniqueCue(string cueName, bool restartIfSameCue)
    {
      PlayUniqueCue(cueName, cueName, restartIfSameCue);
    }
    public void PlayUniqueCue(string idTag, string cueName, bool restartIfSameTag)
    {
      PlayUniqueCue3D(idTag, cueName, restartIfSameTag, null, false);
    }
    public void PlayUniqueCue3D(string cueName, bool restartIfSameTag, AudioEmitter emitter)
    {
      PlayUniqueCue3D(cueName, cueName, restartIfSameTag, emitter, false);
    }
    public void PlayUniqueCue3D(string idTag, string cueName, bool restartIfSameTag, AudioEmitter emitter)
    {
      PlayUniqueCue3D(idTag, cueName, restartIfSameTag, emitter, false);
    }
    public void PlayUniqueCue3D(string idTag, string cueName, bool restartIfSameTag, AudioEmitter emitter, bool returnEmitterToPool)
    {
      // For a known tag, restart stops the old cue at once and replaces it; otherwise a
      // still-playing cue makes the call do nothing, and a stopped one not yet collected by Update
      // is replaced.
      if (uniqueCues.ContainsKey(idTag))
      {
        SoundElement element = uniqueCues[idTag];

        if (restartIfSameTag)
        {
          element.cue.Stop(AudioStopOptions.Immediate);
        }
        else if(element.cue.IsPlaying)
        {
          return;
        }
      }

      Cue cue = GetCue(cueName);
      if (cue != null)
      {
        SoundElement element = CreateSoundElement(cue, emitter, returnEmitterToPool);

        cue.Play();

        uniqueCues[idTag] = element;
      }
    }

    public void StopUniqueCue(string idTag)
    {
      if (uniqueCues.ContainsKey(idTag))
      {
        // AsAuthored lets the cue end as authored; its entry is removed by Update once the cue
        // reports stopped.
        uniqueCues[idTag].cue.Stop(AudioStopOptions.AsAuthored);
      }
    }

    public void PlayMusic(string musicCueName)
    {
      PlayMusic(musicCueName, false);
    }
    public void PlayMusic(string musicCueName, bool restartIfSameCue)
    {
      // The same name without restart leaves the track playing; any other name stops the current
      // track as authored and starts the new one.
      if (musicCue != null && !restartIfSameCue && musicCue.Name == musicCueName)
      {
        return;
      }
      if (musicCue != null)
      {
        musicCue.Stop(AudioStopOptions.AsAuthored);
      }
      musicCue = GetCue(musicCueName);
      if (musicCue != null)
      {
        musicCue.Play();
      }
    }

    public override void Update(GameTime gameTime)
    {
      if(GameCore.PauseState == PauseState.InGuide)
      {
        // While in the guide, the engine is not ticked and finished cues are not collected.
        return; // we're still paused from a guide
      }

      if (audioEngine != null)
      {
        audioEngine.Update();

        // Check music status
        if (musicCue != null && musicCue.IsStopped)
        {
          // Clearing a finished track lets a later PlayMusic with the same name start it again.
          musicCue = null;
        }

        // Update listener position
        UpdateListener();

        // Update cues
        UpdateCues();
        UpdateUniqueCues();
      }

      base.Update(gameTime);
    }

    private void UpdateListener()
    {
      Camera cam = GameCore.Camera;

      listener.Forward = cam.Forward;
      listener.Up = cam.Up;
      listener.Position = cam.Position;
      // Zero velocity, so listener motion adds no Doppler shift.
      listener.Velocity = Vector3.Zero;
    }

    private void UpdateCues()
    {
      foreach (SoundElement element in cues.Keys)
      {
        // Remove stopped cues
        if (element.cue.IsStopped)
        {
          cuesToRemove.Add(element);
          continue;
        }

        // Check for 3D and update
        if (element.emitter != null)
        {
          Apply3D(element);
        }
      }

      // Actually remove the cues/return them to the pool
      foreach (SoundElement element in cuesToRemove)
      {
        // Emitters go back to the pool only when the play call asked for it; otherwise the caller
        // keeps them.
        if (element.returnEmitterToPool)
        {
          ReturnAudioEmitterToPool(element.emitter);
        }
        element.cue = null;
        element.emitter = null;
        element.returnEmitterToPool = false;
        // The wrapper is cleared and pooled, so any outside reference to it now sees a null cue.
        soundPool.Push(element);

        cues.Remove(element);
      }
      cuesToRemove.Clear();
    }
    private void UpdateUniqueCues()
    {
      foreach (var kvp in uniqueCues)
      {
        // Remove stopped cues
        if (uniqueCues[kvp.Key].cue.IsStopped)
        {
          uniqueCuesToRemove.Add(kvp.Key);
          continue;
        }

        // Check for 3D and update
        if (kvp.Value.emitter != null)
        {
          Apply3D(kvp.Value);
        }
      }

      // Actually remove the cues/return them to the pool
      foreach (string idTag in uniqueCuesToRemove)
      {
        // Runs after enumeration ends, so removing entries here is allowed.
        SoundElement element = uniqueCues[idTag];
        if (element.returnEmitterToPool)
        {
          ReturnAudioEmitterToPool(element.emitter);
        }
        element.cue = null;
        element.emitter = null;
        element.returnEmitterToPool = false;
        soundPool.Push(element);

        uniqueCues.Remove(idTag);
      }
      uniqueCuesToRemove.Clear();
    }

    /// <summary>
    /// Both overloads make the same call; the by-ref one is used from CreateSoundElement.
    /// </summary>
    private void Apply3D(ref SoundElement element)
    {
      element.cue.Apply3D(listener, element.emitter);
    }
    private void Apply3D(SoundElement element)
    {
      element.cue.Apply3D(listener, element.emitter);
    }

    public void PauseAll(bool pause)
    {
      if (pause)
      {
        DoPauseAll();
      }
      else
      {
        DoResumeAll();
      }
    }
    /// <summary>
    /// Only playing cues are paused, and DoResumeAll resumes only paused ones.
    /// </summary>
    private void DoPauseAll()
    {
      if (musicCue != null && musicCue.IsPlaying)
      {
        musicCue.Pause();
      }
      foreach(SoundElement element in cues.Values)
      {
        if(element.cue.IsPlaying)
        {
          element.cue.Pause();
        }
      }
      foreach(SoundElement element in uniqueCues.Values)
      {
        if(element.cue.IsPlaying)
        {
          element.cue.Pause();
        }
      }
    }
    private void DoResumeAll()
    {
      if (musicCue != null && musicCue.IsPaused)
      {
        musicCue.Resume();
      }
      foreach (SoundElement element in cues.Values)
      {
        if (element.cue.IsPaused)
        {
          element.cue.Resume();
        }
      }
      foreach (SoundElement element in uniqueCues.Values)
      {
        if (element.cue.IsPaused)
        {
          element.cue.Resume();
        }
      }
    }

    /// <summary>
    /// Stops at once; entries stay tracked until the next Update finds them stopped and recycles
    /// them.
    /// </summary>
    public void StopAll()
    {
      if (musicCue != null)
      {
        musicCue.Stop(AudioStopOptions.Immediate);
      }
      foreach (SoundElement element in cues.Values)
      {
        element.cue.Stop(AudioStopOptions.Immediate);
      }
      foreach (SoundElement element in uniqueCues.Values)
      {
        element.cue.Stop(AudioStopOptions.Immediate);
      }
    }
  }
}
