/*
 * Gives a component default replay behaviour that saves and restores its world position, plus
 * helpers that write and read floats, ints, vectors and quaternions as four bytes per number via
 * BitConverter.
 */
using UnityEngine;
using System;
using System.IO;

public class Replayable: MonoBehaviour
{
	public void WriteFloat(float f, MemoryStream stream)
	{
		byte[] buffer = BitConverter.GetBytes (f);
		stream.Write(buffer, 0, 4);
	}

	public float ReadFloat(MemoryStream stream)
	{
		byte[] buffer = new byte[4];
		stream.Read (buffer, 0, 4);
		return BitConverter.ToSingle (buffer, 0);
	}

	public void WriteInt(int value, MemoryStream stream)
	{
		byte[] buffer = BitConverter.GetBytes (value);
		stream.Write(buffer, 0, 4);
	}
	
	public int ReadInt(MemoryStream stream)
	{
		byte[] buffer = new byte[4];
		stream.Read (buffer, 0, 4);
		return BitConverter.ToInt32 (buffer, 0);
	}

	public void WriteVector3(Vector3 v, MemoryStream stream)
	{
		WriteFloat (v.x, stream);
		WriteFloat (v.y, stream);
		WriteFloat (v.z, stream);
	}

	/// <summary>
	/// C# evaluates the four reads left to right, matching the x, y, z, w order WriteQuaternion
	/// uses.
	/// </summary>
	public Quaternion ReadQuaternion(MemoryStream stream)
	{
		return new Quaternion (ReadFloat (stream), ReadFloat (stream), ReadFloat (stream), ReadFloat (stream));
	}

	public void WriteQuaternion(Quaternion v, MemoryStream stream)
	{
		WriteFloat (v.x, stream);
		WriteFloat (v.y, stream);
		WriteFloat (v.z, stream);
		WriteFloat (v.w, stream);
	}

	public Vector3 ReadVector3(MemoryStream stream)
	{
		return new Vector3 (ReadFloat (stream), ReadFloat (stream), ReadFloat (stream));
	}

	/// <summary>
	/// All replayables share one stream, so an override must read back exactly the bytes it writes,
	/// in the same order; the default writes 12 bytes.
	/// </summary>
	virtual public void StoreState(MemoryStream data)
	{
		WriteVector3 (transform.position, data);
	}

	virtual public void ApplyState(MemoryStream stream)
	{
		transform.position = ReadVector3 (stream);
	}
	
	virtual public void StartPlayback()
	{
	}

	virtual public void StopPlayback()
	{
	}
}
