/*
 * Loads comma-separated text into a jagged table of strings and can log it cell by cell.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class CSVFile {
	
	
	public string[][] m_cells;
	public int m_nrow;
	public int m_ncol;
	
	//------------------------------------------------------------------
	//------------------------------------------------------------------
	public void Read(Stream stream)
	{
		StreamReader sr = new StreamReader(stream);
		
		ArrayList lines = new ArrayList();
		m_ncol = 0;
		while (sr.Peek() >= 0)
		{
			// Splits on every comma, quotes included, and rows keep their own lengths, so "a,b"
			// then "c" gives m_nrow 2, m_ncol 2 and a one-cell second row.
			string[] comma = sr.ReadLine().Split(',');
			lines.Add(comma);
			if(comma.Length > m_ncol)
			{
				m_ncol = comma.Length;
			}
		}
		sr.Close();
		
		m_nrow = lines.Count;
		m_cells = new string[m_nrow][];
		for(int j=0; j<m_nrow; j++)
		{
			m_cells[j] = (string[])lines[j];
		}
	}
	
	//------------------------------------------------------------------
	//------------------------------------------------------------------
	public void Dump()
	{
		for(int j=0; j<m_nrow; j++)
		{
			// Bounded by the row's own length, since shorter rows have fewer than m_ncol cells.
			for(int i=0; i<m_ncol && i<m_cells[j].Length; i++)
			{
				Debug.Log(m_cells[j][i]);
			}
		}
	}
}
