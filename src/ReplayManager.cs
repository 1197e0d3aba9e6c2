/*
 * Records the state of every gathered Replayable at a fixed rate into time-stamped snapshots,
 * replays them frame by frame, and converts a recording to and from a byte array. Gather must run
 * before Record or Playback, because both walk the replayables list. Snapshot data only reads back
 * correctly while that list keeps the order it had when recorded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Replayable objects state recorder.
/// </summary>
public class ReplayManager: MonoBehaviour
{
	public class ObjectState
	{
	}
	
	public class Snapshot
	{
		public float time;
		/// <summary>
		/// Holds each replayable's state written back to back in list order.
		/// </summary>
		public MemoryStream data;
	}
	
	public enum ReplayState
	{
		Stopped,
		Playing,
		Recording
	}
	
	public delegate void PlaybackFinishedHandler();
	
	public PlaybackFinishedHandler PlaybackFinished;
	
	public float sampleRate = 10.0f;
	public float playbackTime = 0.0f;
	public int samples = 0;
	public bool autoPlay = false;
	public int recordedSize = 0;
	public bool smooth = true;
	public float smoothFactor = 0.2f;
		
	private ReplayState state = ReplayState.Stopped;
	private float sampleTimer = 0.0f;
	/// <summary>
	/// Set once in Awake from sampleRate, so changing sampleRate later has no effect; at 10 samples
	/// per second it is 0.1 seconds.
	/// </summary>
	private float sampleInterval;
	List<Replayable> replayables = new List<Replayable>();
	static ReplayManager instance;
	
	List<Snapshot> recording = new List<Snapshot>();
	
	public static ReplayManager Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake ()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Debug.LogWarning("There should only be one ReplayManager in the scene");
		}
		
		sampleInterval = 1.0f / sampleRate;
	}
	
	
	public void Gather ()
	{
		replayables.Clear ();
		
		Transform[] transforms = (Transform[])FindObjectsOfType (typeof(Transform));
		
		foreach (Transform child in transforms)
		{
			CollectObjects (child);
		}
		Debug.Log("Found " + replayables.Count + " replayable objects");
	}
	
	void CollectObjects (Transform root)
	{
		Replayable r = root.gameObject.GetComponent<Replayable>();
		if(r != null)
		{
			replayables.Add(r);
		}
		
		foreach (Transform child in root)
		{
			CollectObjects (child);
		}
	}
	
	void Store ()
	{
		Snapshot snapshot = new Snapshot();
		recording.Add (snapshot);
		samples++;
		snapshot.time = Time.timeSinceLevelLoad;
		snapshot.data = new MemoryStream();
		
		for (int i = 0; i < replayables.Count; i++)
		{
			replayables[i].StoreState(snapshot.data);
		}
	}
	
	/// <summary>
	/// Picks the first snapshot whose time since the first snapshot is at least t; with snapshots
	/// at 5.0, 5.1 and 5.2 seconds, t = 0.15 yields the 5.2 one. Returns false once t passes the
	/// last snapshot or when nothing was recorded.
	/// </summary>
	bool Restore (float t)
	{
		Snapshot snapshot = null;
		foreach (Snapshot s in recording)
		{
			float time = s.time - recording [0].time;
			if (time >= t)
			{
				snapshot = s;
				break;
			}
		}
		if(snapshot == null)
		{
			return false;
		}
		
		snapshot.data.Position = 0;
		
		for (int i = 0; i < replayables.Count; i++)
		{
			replayables[i].ApplyState(snapshot.data);
		}		

		return true;
	}
	
	void RestoreSmooth (float t)
	{
	}

	void LateUpdate ()
	{
		switch(state)
		{
		case ReplayState.Playing:
			if (Restore(playbackTime))
			{
				playbackTime += Time.deltaTime;
			}
			else
			{
				// Playback ends on the first frame Restore finds no snapshot; the handler runs
				// before state returns to Stopped.
				if(PlaybackFinished!=null)
					PlaybackFinished();
				Stop ();
			}
			break;
			
		case ReplayState.Recording:

			// A snapshot is stored once the timer drops below zero, then the timer restarts at
			// sampleInterval.
			if (sampleTimer < 0)
			{
				sampleTimer = sampleInterval;
				Store ();
			}
			sampleTimer -= Time.deltaTime;
			
			break;
		}
	}
	
	public void Record ()
	{
		recording.Clear ();
		samples = 0;
		state = ReplayState.Recording;
	}
	
	public void Playback ()
	{
		playbackTime = 0;
		foreach (Replayable r in replayables)
		{
			r.StartPlayback();
		}
		state = ReplayState.Playing;
	}
	
	public void Stop ()
	{
		if (state == ReplayState.Playing)
		{
			foreach (Replayable r in replayables)
			{
				r.StopPlayback();
			}
		}
		state = ReplayState.Stopped;
	}
	
	/// <summary>
	/// Writes each snapshot as two bytes taken from its data length, four bytes of its time, then
	/// the data itself; ApplyRecordingData reads the same layout.
	/// </summary>
	public byte[] GetRecordingData ()
	{
		MemoryStream data = new MemoryStream ();
		
		foreach (Snapshot snapshot in recording)
		{
			byte[] buffer = BitConverter.GetBytes(snapshot.data.Length);
			data.Write(buffer, 0, 2);
			buffer = BitConverter.GetBytes(snapshot.time);
			data.Write (buffer, 0, 4);
			data.Write(snapshot.data.ToArray(), 0, (int)snapshot.data.Length);
		}
		
		recordedSize = (int)data.Length;
		return data.ToArray ();
	}
	
	public void ApplyRecordingData (byte[] recordingData)
	{		
		// Stops any playback first, since the recording being replaced is what Restore reads.
		Stop ();
		recording.Clear ();
		
		MemoryStream data = new MemoryStream (recordingData);
		while (data.Position < data.Length)
		{
			Snapshot snapshot = new Snapshot();
			recording.Add(snapshot);
			byte[] buffer = new byte[4];
			data.Read (buffer, 0, 2);
			int size = BitConverter.ToInt32 (buffer, 0);
			data.Read (buffer, 0, 4);
			snapshot.time = BitConverter.ToSingle (buffer, 0);

			byte[] stateData = new byte[size];
			data.Read (stateData, 0, size);
			snapshot.data = new MemoryStream(stateData);
		}
	}
}
