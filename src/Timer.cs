using UnityEngine;

/// <summary>
/// The turn timer: counts a turn down and tells the game controller when time is up.
/// </summary>
public class Timer : MonoBehaviour
{
	public static Timer Instance;

	public float TurnTime = 20f;

	public float TimeLeft;
	bool Running;
	bool Paused;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (!Running || Paused)
		{
			return;
		}
		TimeLeft -= Time.deltaTime;
		if (TimeLeft <= 0f)
		{
			Running = false;
			GameBaseController.Instance.OnTimerDone();
		}
	}

	/// <summary>
	/// Starts a turn of the given length, or of TurnTime when none is given.
	/// </summary>
	public void TimerStart(float time = 0f)
	{
		TimeLeft = time > 0f ? time : TurnTime;
		Running = true;
		Paused = false;
	}

	public void TimerRestart(float time = 0f)
	{
		TimerStart(time);
	}

	public void TimerStop()
	{
		Running = false;
	}

	public bool IsEnabled()
	{
		return Running;
	}

	public void Pause()
	{
		Paused = true;
	}

	public void Resume()
	{
		Paused = false;
	}

	public bool IsPaused()
	{
		return Paused;
	}
}
