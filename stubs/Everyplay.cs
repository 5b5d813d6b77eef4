// Stand-in for the Everyplay replay SDK, not the SDK itself: it records nothing, but keeps whether a
// recording was made, and says so when the last one is played.
using System;

public static class Everyplay
{
	static bool recording, recorded;

	public static void SetLowMemoryDevice(bool state) { }
	public static void SetMaxRecordingMinutesLength(int minutes) { }
	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }
	public static void StartRecording() { recording = true; }

	public static void StopRecording()
	{
		recorded |= recording;
		recording = false;
	}

	public static void PlayLastRecording()
	{
		if (recorded) Console.WriteLine("replay plays");
	}

	internal static void Reset() { recording = recorded = false; }
}
