/*
 * Plays a full-screen video on a movie plane and reports when it ends. The static Show stores the
 * video path, subtitle path and finish callback in static fields, sets IsPlaying, then loads and
 * instantiates the MoviePlane prefab. The new instance's Awake reads those static fields, so Show
 * must fill them before the instance is created. Start runs a coroutine that plays the texture and
 * rebuilds the UI panel. Playback ends either at the texture's own end (OnFinished) or on a click
 * (Stop). Both paths clear IsPlaying, stop the texture, run the callback once and destroy the
 * object.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MMT;

[RequireComponent(typeof(MobileMovieTexture))]
public class NewVedioPlayer : MonoBehaviour
{
	private MobileMovieTexture m_movieTexture;
	/// <summary>
	/// SetRenderQueue forwards to this only when it is non-null.
	/// </summary>
	private RenderQueue m_renderQueue;

	/// <summary>
	/// These statics are shared by Show and whichever instance is created next, so a second Show
	/// before that instance's Awake replaces the first call's values.
	/// </summary>
	private static OnVoidHandler _onPlayFinishedHandler = null;
	private static string _videoPath = string.Empty;
	private static string _subtitlesPath = string.Empty;
	/// <summary>
	/// Polled by Splash; true from Show until OnFinished or Stop runs.
	/// </summary>
	public static bool IsPlaying = false;

	public static void Show (string videoPath, string subtitlesPath, OnVoidHandler handler = null)
	{
		_videoPath = videoPath;
		_subtitlesPath = subtitlesPath;
		_onPlayFinishedHandler = handler;
		IsPlaying = true;
		Asset.Load ("VideoPlayer/MoviePlane.prefab", delegate (UnityEngine.Object prefab) {
			// Instantiating here triggers Awake, which picks up the _videoPath stored just above.
			Instantiate (prefab);
		});
	}

	void Awake ()
	{
		m_movieTexture = GetComponent<MobileMovieTexture> ();
		// The path has to be set in Awake, because Start begins playback right after.
		m_movieTexture.Path = _videoPath;
		m_movieTexture.onFinished += OnFinished;
		UIEventListener.Get(gameObject).onClick += OnClickEventHandler;
	}

	private void OnClickEventHandler(GameObject sender)
	{
		if (skipOnClick)
		{
			Stop();
		}
	}

	private void OnFinished (MobileMovieTexture sender)
	{
		Debug.Log (sender.Path + " has finished ");
		IsPlaying = false;
		sender.Stop ();
		// The callback runs first and is then nulled, so the static field cannot fire it a second
		// time.
		if (null != _onPlayFinishedHandler) {
			_onPlayFinishedHandler ();
		}
		_onPlayFinishedHandler = null;
		Destroy (gameObject);
	}

	void Start ()
	{
		Play(_videoPath, _subtitlesPath);
	}

	public void Play (string videoPath, string subtitlesPath)
	{
		StartCoroutine (PlayCoroutine (videoPath, subtitlesPath));
	}

	IEnumerator PlayCoroutine (string videoName, string subtitlesName)
	{
		yield return StartCoroutine(LoadSubtitlesCoroutine(subtitlesName));
		m_movieTexture.Play();
		// Polls once per frame until PlayPosition passes 0.5, and only then rebuilds the panel's
		// draw calls.
		while (m_movieTexture.PlayPosition <= 0.5)
		{
			yield return null;
		}
		GetComponent<UIPanel>().RebuildAllDrawCalls();
	}

	IEnumerator LoadSubtitlesCoroutine (string fileName)
	{
		yield return null;
	}

	IEnumerator ShowSubtitles ()
	{
		string curString = string.Empty;
		label.text = string.Empty;
		while (true) {
			if (m_movieTexture.IsPlaying == false)
			{
				break;
			}
			// Keeps the value of the last entry, in enumeration order, whose key is at or below
			// the position and stops at the first key beyond it. With keys 0, 2, 5 and position 3,
			// it takes the values for 0 and then 2, breaks at 5, and shows the text for 2.
			foreach (KeyValuePair<float, string> pair in subtitles) {
				if (m_movieTexture.PlayPosition >= pair.Key ) {
					curString = pair.Value;
				} else {
					break;
				}
			}
			label.text = curString;
			yield return null;
		}
	}

	/// <summary>
	/// Stop ends playback the same way OnFinished does.
	/// </summary>
	public void Stop ()
	{
		IsPlaying = false;
		if (subtitlesTask != null) {
			subtitlesTask.Stop ();
		}
		m_movieTexture.Stop();
		if (null != _onPlayFinishedHandler) {
			_onPlayFinishedHandler ();
		}
		_onPlayFinishedHandler = null;
		Destroy (gameObject);
	}

	public void SetRenderQueue (RenderQueue.SortLayer layer, int queue)
	{
		if (null != m_renderQueue) {
			m_renderQueue.SetLayer (layer, queue);
		}
	}

	public void SetLoop (int times = -1)
	{
		this.m_movieTexture.LoopCount = times;
	}

	public void SetSpeed (float speed = 1f)
	{
		m_movieTexture.PlaySpeed = speed;
	}

	public UILabel label;
	private Task subtitlesTask;
	public Dictionary<float, string> subtitles = new Dictionary<float, string>();
	public bool skipOnClick = true;

	private static OnVoidHandler<UnityEngine.Object> btv;
}
