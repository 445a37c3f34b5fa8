/*
 * Repeats timerHandler count times, timeMS apart, through chained coroutines. Each Tick adds to
 * counter, waits, and then either calls the handler and chains the next Tick while counter stays
 * below count, or, if paused, undoes its increment and ends the chain. A later start resumes from
 * there. For example, count 3 with 500 ms gives three calls half a second apart; timerHandler must
 * be set before start.
 */
using System.Collections;
using UnityEngine;

public class Timer : MonoBehaviour {
	public delegate void Func(Timer target);

	private int counter = 0;
	private bool _pause = false;
	// количество запусков метода
	private int count;
	// период запуска метода
	private int timeMS;

	public Func timerHandler;

	public void newTimer(int _count, int _timeMS){
		counter = 0;
		count = _count;
		timeMS = _timeMS;
	}

	public void start ()
	{
		if (counter < this.count) {
			StartCoroutine (Tick (this.count, this.timeMS));
		}
	}

	public void stop ()
	{
		counter = 1;
		_pause = true;
		return;
	}

	IEnumerator Tick (int count, int timeMS)
	{
		counter++;
		// Dividing by 1000f avoids integer division, so 500 becomes 0.5 seconds rather than 0.
		yield return new WaitForSeconds (timeMS / 1000f);
		if (_pause == false) {
			timerHandler (this);
			if (counter < count) {
				StartCoroutine (Tick (count, timeMS));
			}
		} else {
			counter--;
			_pause = false;
			yield break;
		}
		yield break;
	}

	public void pause(){
		this._pause = true;
	}
}
