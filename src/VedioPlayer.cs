/*
 * Plays a full-screen ".mp4" movie from inside a Task coroutine. After one frame it calls the
 * stored callback and destroys _obj if that is set.
 */
using UnityEngine;
using System.Collections;

public class VedioPlayer {
	
	protected GameObject _obj;
	protected bool _skipped;
	protected OnVoidHandler _onPlayFinishedHandler;

	public string _videoName = "TestIntro";
	public void PlayVedio(string vedioName, OnVoidHandler func=null)
	{
		_videoName = vedioName;
		_onPlayFinishedHandler = func;
		new Task( PlayVedioOniOS(), false, true );
	}

  IEnumerator PlayVedioOniOS ()
	{
		// CancelOnInput lets the player end the movie with input, and AspectFit keeps the video's
		// aspect ratio.
		Handheld.PlayFullScreenMovie( GetVedioName(), Color.black, FullScreenMovieControlMode.CancelOnInput,
			FullScreenMovieScalingMode.AspectFit);
        yield return null;
        OnFinishHandler();
    }

	public string GetVedioName()
	{
		// The default name "TestIntro" becomes "TestIntro.mp4".
		return _videoName+".mp4";
	}

	public void Skipped()
	{
		_skipped = true;
	}



	public void OnFinishHandler()
	{
		if (_onPlayFinishedHandler != null)
		{
			_onPlayFinishedHandler();
		}
		if (_obj != null)
		{
			GameObject.Destroy(_obj);
		}
	}
}
