/*
 * Reads a stream laid out as chunks, each a 4-byte id and a 4-byte size followed by that many
 * bytes of data, and decodes little-endian fields inside them. nextChunk moves from chunk to chunk
 * using m_fpos and m_size, and the read helpers decode fields at the current position.
 */
using System.IO;
using UnityEngine;

public class ChunkFile : BinaryReader {
	public uint  m_id;
	public uint  m_size;
	/// <summary>
	/// Offset of the current chunk's data; with m_size 0 at construction, the first nextChunk reads
	/// the header at offset 0.
	/// </summary>
	public long		m_fpos;

	public ChunkFile(Stream stream) : base(stream)
	{
		this.m_id = 0;
		this.m_fpos = 0;
		this.m_size = 0;
	}

	public uint getID()
	{
		return this.m_id;
	}
	
	public string getIDString()
	{
		string s = string.Empty;
		// Lowest byte first, so the four characters come out in the order the id bytes were
		// stored.
		s += (char)(this.m_id & 0xff);
		s += (char)((this.m_id >> 8) & 0xff);
		s += (char)((this.m_id >> 16) & 0xff);
		s += (char)((this.m_id >> 24) & 0xff);

		return s;
	}
	
	public uint getSize()
	{
		return this.m_size;
	}
	
	public void skip(int size)
	{
		for(;;)
		{
			if(--size < 0) break;
			this.ReadByte();
		}
	}
	
	public Vector3 readVector3()
	{
		Vector3 v;
		v.x = this.ReadSingle();
		v.y = this.ReadSingle();
		v.z = this.ReadSingle();
		return v;
	}
	public Vector3 readPosition()
	{
		Vector3 v;
		v.x = this.ReadSingle();
		// Y is negated, unlike readVector3.
		v.y = -this.ReadSingle();
		v.z = this.ReadSingle();
		return v;
	}
	public Vector3 readRotation()
	{
		Vector3 v;
		v.x = this.ReadSingle();
		v.y = this.ReadSingle();
		v.z = this.ReadSingle();
		return v;
	}
	public Color readColor()
	{
		uint col = this.ReadUInt32();
		
		return new Color(((col >> 0) & 0xff) / 255.0f,
		                 ((col >> 8) & 0xff) / 255.0f,
		                 ((col >> 16)& 0xff) / 255.0f,
		                 ((col >> 24)& 0xff) / 255.0f);
	}
	
	public Color32 readColor32()
	{
		Color32 col;
		uint ucol = this.ReadUInt32();
		
		col.r = (byte)((ucol >> 0) & 0xff);
		col.g = (byte)((ucol >> 8) & 0xff);
		col.b = (byte)((ucol >> 16)& 0xff);
		col.a = (byte)((ucol >> 24)& 0xff);
		
		return col;
	}
	
	public Color readColorf()
	{
		Color col;
		col.r = this.ReadSingle();
		col.g = this.ReadSingle();
		col.b = this.ReadSingle();
		col.a = this.ReadSingle();
		return col;
	}
	
	public float readFX32()
	{
		int num = this.ReadInt32();
		// Fixed point with 12 fraction bits, so 6144 gives 1.5.
		return ((float)num / 4096.0f);
	}
	
	public void fseek(long fpos)
	{
		this.BaseStream.Seek(fpos, SeekOrigin.Begin);
	}
	
	public string getString(long fpos)
	{
		string str = string.Empty;
		
		long oldfpos = this.BaseStream.Position;
		// An fpos of -1 reads from the current position; either way the position is restored
		// afterwards.
		if(fpos != -1)
			this.BaseStream.Seek(fpos, SeekOrigin.Begin);
		
		byte ch;
		for(;;)
		{
			ch = this.ReadByte();
			if(ch == 0) break;
			// Each byte becomes one char directly, with no text decoding.
			str += (char)ch;
		}
		this.BaseStream.Seek(oldfpos, SeekOrigin.Begin);
		return str;
	}
	
	public string readString()
	{
		string str = string.Empty;
		
		byte ch;
		for(;;)
		{
			ch = this.ReadByte();
			if(ch == 0) break;
			str += (char)ch;
		}
		return str;
	}

	public void dump()
	{
		Debug.Log("Chunk id=\"" + this.getIDString() + "\" size=" + this.m_size);
	}

	public bool nextChunk()
	{
		// Skips past any unread data of the current chunk to the next header; returns false at end
		// of stream or on an id of 0.
		this.BaseStream.Seek(this.m_fpos + this.m_size, SeekOrigin.Begin);
		if(this.BaseStream.Position >= this.BaseStream.Length)
		{
			Debug.LogWarning("Chunk Read Error:");
			return false;
		} 
		else
		{
			this.m_id = this.ReadUInt32();
			if(this.m_id == 0) return false;
			
			this.m_size = this.ReadUInt32();
			this.m_fpos = this.BaseStream.Position;
			return true;
		}
	}

	public long Tell()
	{
		return this.BaseStream.Position;
	}
}
