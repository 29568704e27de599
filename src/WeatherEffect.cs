/*
 * Weather camera effect that fades ambient light and skybox exposure toward a set level, lasts a
 * random time, then fades back, stops its particles and audio, and deactivates. Cleanup stops
 * tweens and coroutines and puts the lighting back to its starting values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeatherEffect : CameraEffectBase
{

    private float originalAmbientIntensity;
    private float originalSkyboxExposure;

    public bool affectAmbient = true;
    public float ambientIntensity = 1.0f;
    public float ambientChangeSpeed = 1.0f;
    public float minDuration;
    public float maxDuration;

    private float duration;

    public WeatherEffect() { }

    protected override void Initialize() {
        Debug.Log("WeaterEffect > starting " + name);
        // The starting ambient is saved so fades and Cleanup can scale and restore it.
        originalAmbientIntensity = RenderSettings.ambientIntensity;
        // Skybox exposure is taken to start at 1 rather than read from the material.
        originalSkyboxExposure = 1.0f;
        if (affectAmbient) {
            // Tweens a multiplier from 1 to ambientIntensity over ambientChangeSpeed seconds;
            // ambient and exposure are both scaled by it.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", ambientIntensity, "time", ambientChangeSpeed, "onUpdate", (Action<float>)((float intensity) => { RenderSettings.ambientIntensity = originalAmbientIntensity * intensity; RenderSettings.skybox.SetFloat("_Exposure", originalSkyboxExposure * intensity); })));
        }
        duration = UnityEngine.Random.Range(minDuration, maxDuration);
        StartCoroutine(DespawnAfterTimeout(duration));
    }

    private IEnumerator DespawnAfterTimeout(float timeout) {
        // The fade back starts early so it ends on time: duration 10 and speed 2 start it at 8 and
        // deactivate at 10.
        yield return new WaitForSeconds(timeout - ambientChangeSpeed);
        if (affectAmbient) {
            iTween.ValueTo(gameObject, iTween.Hash("from", ambientIntensity, "to", 1.0f, "time", ambientChangeSpeed, "onUpdate", (Action<float>)((float intensity) => { RenderSettings.ambientIntensity = originalAmbientIntensity * intensity; RenderSettings.skybox.SetFloat("_Exposure", originalSkyboxExposure * intensity); })));
        }
        ParticleSystem particleSystem = GetComponentInChildren<ParticleSystem>();
        if (particleSystem != null) {
            // Stopping children too lets existing particles finish while the light fades back.
            particleSystem.Stop(true);
        }
        AudioSource audio = GetComponentInChildren<AudioSource>();
        if (audio != null) {
            audio.Stop();
        }
        yield return new WaitForSeconds(ambientChangeSpeed);
        Debug.Log("WeaterEffect > deactivating " + name);
        Deactivate();
    }

    protected override void Cleanup() {
        // Stopping tweens and coroutines first keeps a running fade from overwriting the restored
        // values.
        iTween.Stop(gameObject);
        StopAllCoroutines();
        RenderSettings.ambientIntensity = originalAmbientIntensity;
        RenderSettings.skybox.SetFloat("_Exposure", originalSkyboxExposure);
    }

}
