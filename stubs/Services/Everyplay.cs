// Stand-in for the gameplay recording SDK (Everyplay): a device that can record. It reports ready
// once, the frame after its first ready handler is in place; recording, pause, resume, stop and
// replay are printed.
using System;
using UnityEngine;

public static class Everyplay
{
	public delegate void ReadyForRecordingDelegate(bool enabled);

	static ReadyForRecordingDelegate ready;
	static bool reported, recording, paused, recorded;

	public static event ReadyForRecordingDelegate ReadyForRecording
	{
		add
		{
			ready += value;
			if (!reported)
			{
				reported = true;
				Engine.NextFrame(() => ready?.Invoke(true));
			}
		}
		remove { ready -= value; }
	}

	public static event Action RecordingStarted;
	public static event Action RecordingStopped;

	public static bool IsSingleCoreDevice() { return Environment.ProcessorCount < 2; }
	public static void SetLowMemoryDevice(bool state) { Engine.Print("everyplay: low memory device " + state); }
	/// <summary>
	/// Fixed at true here, as IsRecordingSupported is; the real SDK answers for the device it runs
	/// on.
	/// </summary>
	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }
	public static bool IsRecording() { return recording; }
	public static bool IsPaused() { return paused; }

	public static void StartRecording()
	{
		recording = true;
		paused = false;
		Engine.Print("everyplay: recording started");
		RecordingStarted?.Invoke();
	}

	public static void PauseRecording()
	{
		if (!recording)
			return;
		paused = true;
		Engine.Print("everyplay: recording paused");
	}

	public static void ResumeRecording()
	{
		if (!paused)
			return;
		paused = false;
		Engine.Print("everyplay: recording resumed");
	}

	public static void StopRecording()
	{
		if (!recording)
			return;
		recording = paused = false;
		recorded = true;
		Engine.Print("everyplay: recording stopped");
		RecordingStopped?.Invoke();
	}

	public static void PlayLastRecording()
	{
		Engine.Print(recorded ? "everyplay: playing the last recording" : "everyplay: no recording to play");
	}
}
