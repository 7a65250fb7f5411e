/*
 * Drives camera post-processing for collectable effects: a shifting channel mix with chromatic
 * aberration and inverted steering while pilzTime lasts, plus an on-off depth-of-field blur.
 * StartColorGrading runs FadeIn, which then starts ChangeColorGradingLoop. When pilzTime reaches
 * 0, the loop calls StopColorGrading, which runs FadeOut. Each step calls StopAllCoroutines before
 * starting the next, so only one of these coroutines runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class PostprocessingEffectControl : MonoBehaviour
{

  private PostProcessingProfile postProcessingProfile;
  private ColorGradingModel colorGrading;
  private DepthOfFieldModel depthOfField;
  private ChromaticAberrationModel chromaticAberration;
  /// <summary>
  /// Phases for three sine waves. Each advances by its own step per second and is mapped to 0..1 as
  /// sin × 0.5 + 0.5, so phase 0 gives 0.5.
  /// </summary>
  private float r;
  private float g = 7f;
  private float b = 15f;
  private float rStep;
  private float gStep;
  private float bStep;
  private float effectiveR;
  private float effectiveG;
  private float effectiveB;
  /// <summary>
  /// Shared by FadeIn and FadeOut, and reset to 0 before either starts.
  /// </summary>
  private float lerpFactor;
  private Vector3 normalRed = new Vector3(1f, 0f, 0f);
  private Vector3 normalGreen = new Vector3(0f, 1f, 0f);
  private Vector3 normalBlue = new Vector3(0f, 0f, 1f);
  private PlayerControl playerControl;
  private CollectableEffects collectableEffects;
  public Text infoText;

  void Awake() {
    // Needs GameManager.instance and its player to exist already when this Awake runs.
    postProcessingProfile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
    collectableEffects = GameManager.instance.GetComponent<CollectableEffects>();
    playerControl = GameManager.instance.player.GetComponent<PlayerControl>();
    colorGrading = postProcessingProfile.colorGrading;
    depthOfField = postProcessingProfile.depthOfField;
    chromaticAberration = postProcessingProfile.chromaticAberration;
    rStep = 0.5f;
    gStep = 1.0f;
    bStep = 0.7f;
    effectiveR = Mathf.Sin(r) * 0.5f + 0.5f;
    effectiveG = Mathf.Sin(g) * 0.5f + 0.5f;
    effectiveB = Mathf.Sin(b) * 0.5f + 0.5f;
  }

  private void ChangeColorGrading() {
    colorGrading.enabled = true;
    r += rStep * Time.deltaTime;
    g += gStep * Time.deltaTime;
    b += bStep * Time.deltaTime;
    effectiveR = Mathf.Sin(r) * 0.5f + 0.5f;
    effectiveG = Mathf.Sin(g) * 0.5f + 0.5f;
    effectiveB = Mathf.Sin(b) * 0.5f + 0.5f;
    // Only effectiveG enters the mix. It scales the green input's share of the red, green and blue
    // outputs as it swings between 0 and 1.
    SetColorGrading(new Vector3(1f, effectiveG, 0f), new Vector3(0f, effectiveG, 0f), new Vector3(0f, effectiveG, 1f), 1f);
  }

  private IEnumerator ChangeColorGradingLoop() {
    while (collectableEffects.pilzTime > 0f) {
      ChangeColorGrading();
      yield return null;
    }
    StopColorGrading();
  }

  private void FadeInStep(float lerpFactor) {
    Vector3 red = Vector3.Lerp(normalRed, new Vector3(1f, effectiveG, 0f), lerpFactor);
    Vector3 green = Vector3.Lerp(normalGreen, new Vector3(0f, effectiveG, 0f), lerpFactor);
    Vector3 blue = Vector3.Lerp(normalBlue, new Vector3(0f, effectiveG, 1f), lerpFactor);
    float aberrationIntensity = Mathf.Lerp(0f, 1f, lerpFactor);
    playerControl.inverseFactor = Mathf.Lerp(1f, -1f, lerpFactor);
    SetColorGrading(red, green, blue, aberrationIntensity);
  }

  private IEnumerator FadeIn() {
    while (lerpFactor < 1f) {
      // Adding 0.05 per frame reaches 1 in about 20 frames, so the fade length depends on frame
      // rate.
      lerpFactor += 0.05f;
      FadeInStep(lerpFactor);
      yield return null;
    }
    playerControl.inverseFactor = -1f;
    StopAllCoroutines();
    StartCoroutine(ChangeColorGradingLoop());
  }

  private void FadeOutStep(float lerpFactor) {
    Vector3 red = Vector3.Lerp(new Vector3(1f, effectiveG, 0f), normalRed, lerpFactor);
    Vector3 green = Vector3.Lerp(new Vector3(0f, effectiveG, 0f), normalGreen, lerpFactor);
    Vector3 blue = Vector3.Lerp(new Vector3(0f, effectiveG, 1f), normalBlue, lerpFactor);
    float aberrationIntensity = Mathf.Lerp(1f, 0f, lerpFactor);
    playerControl.inverseFactor = Mathf.Lerp(-1f, 1f, lerpFactor);
    SetColorGrading(red, green, blue, aberrationIntensity);
  }

  private IEnumerator FadeOut() {
    while (lerpFactor < 1f) {
      // FadeOut waits a frame before each step, unlike FadeIn.
      yield return null;
      lerpFactor += 0.05f;
      FadeOutStep(lerpFactor);
    }
    playerControl.inverseFactor = 1f;
    SetColorGrading(normalRed, normalGreen, normalBlue, 0f);
    chromaticAberration.enabled = false;
    StopAllCoroutines();
  }

  /// <summary>
  /// Only the mix and the coroutines are reset; inverseFactor and the enabled flags keep their
  /// values.
  /// </summary>
  public void Reset() {
    SetColorGrading(normalRed, normalGreen, normalBlue, 0f);
    StopAllCoroutines();
  }

  public void StartColorGrading() {
    // Starts only while pilzTime is 0 or less, so it must be called before pilzTime is set. A call
    // while the effect is running does nothing.
    if (collectableEffects.pilzTime <= 0f) {
      SetColorGrading(normalRed, normalGreen, normalBlue, 0f);
      chromaticAberration.enabled = true;
      lerpFactor = 0f;
      StopAllCoroutines();
      StartCoroutine(FadeIn());
    }
  }

  public void StopColorGrading() {
    lerpFactor = 0f;
    StopAllCoroutines();
    StartCoroutine(FadeOut());
  }

  void SetColorGrading(Vector3 red, Vector3 green, Vector3 blue, float aberrationIntensity){
    // The settings are structs, so they are copied, changed and assigned back; changing the copy
    // alone has no effect.
    ColorGradingModel.Settings settings = colorGrading.settings;
    settings.channelMixer.red = red;
    settings.channelMixer.green = green;
    settings.channelMixer.blue = blue;
    colorGrading.settings = settings;
    ChromaticAberrationModel.Settings aberrationSettings = chromaticAberration.settings;
    aberrationSettings.intensity = aberrationIntensity;
    chromaticAberration.settings = aberrationSettings;
  }

  public void StartBlur() {
    depthOfField.enabled = true;
  }

  public void StopBlur() {
    depthOfField.enabled = false;
  }

}
