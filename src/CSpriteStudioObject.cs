/*
 * Loads one sprite-animation scene (an SSObject) and runs it frame by frame, drawing text in place
 * of named parts and registering their touch areas. Initialize must be called first: it clears any
 * earlier state and sets mode LOAD, and Update is then called once per frame. The first Update
 * calls load the scene, read its part names and texture names, and register touch rectangles with
 * InputManager. Later calls run an optional three-frame fade-in, then draw and handle buttons each
 * frame until CollRelease starts removal. Textures loaded through LoadTexture belong to this
 * object and are destroyed on Initialize and Release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSpriteStudioObject
{
	/// <summary>
	/// Update moves through these states in declared order; IsReady relies on their integer values.
	/// </summary>
	public enum MODE
	{
		LOAD,
		INITIALIZE_1,
		INITIALIZE_2,
		INITIALIZE_3,
		FADE_IN,
		NORMAL,
		FADE_OUT,
		RELEASE
	}

	/// <summary>
	/// Equals the frame count that the fade-in in Update spells out as the literal 3.
	/// </summary>
	private const int FLAME_COUNT = 3;

	private SSObject m_Root;

	/// <summary>
	/// Set from GetSSPartsRoot, which returns m_Root, so both fields refer to the same scene
	/// object.
	/// </summary>
	private SSObject m_PartsRoot;

	private List<CSpriteAnimetion> m_AnimetionList = new List<CSpriteAnimetion>();

	private List<CSpriteTouch> m_TouchList = new List<CSpriteTouch>();

	/// <summary>
	/// One entry per scene part, rebuilt by AnalyzeObjectName; DrawAnalyze draws text from these
	/// entries.
	/// </summary>
	private List<CSpriteAnalyze> m_AnalyzeList = new List<CSpriteAnalyze>();

	/// <summary>
	/// Visibility given to the root when INITIALIZE_3 runs, so SetInitRootVisible only has an
	/// effect if it is called before then.
	/// </summary>
	private bool m_InitRootVisible;

	/// <summary>
	/// Texture names in the same order as the scene's m_tex array, so a list index is also a
	/// texture slot index.
	/// </summary>
	private List<string> m_TextureNameList = new List<string>();

	private List<CSpriteTexture> m_LoadTextureList = new List<CSpriteTexture>();

	/// <summary>
	/// One flag per texture slot, set by SetTexture(int); it stays null until INITIALIZE_2 runs.
	/// </summary>
	private bool[] m_ChangeMaterials;

	private string m_FilePath;

	private string m_FileName;

	private bool m_isFadeIn;

	/// <summary>
	/// During FADE_IN this counts up from 0 to 3; during FADE_OUT it starts at 0 and counts down.
	/// </summary>
	private int m_fadeCount;

	private MODE m_Mode;

	/// <summary>
	/// Resets this instance so it can be reused, and sets mode LOAD so the next Update loads the
	/// scene file. m_Root is left as it is here and is replaced during LOAD.
	/// </summary>
	public void Initialize(string FilePath, string FileName, bool isFadeIn)
	{
		m_PartsRoot = null;
		m_InitRootVisible = true;
		m_AnimetionList.Clear();
		m_TouchList.Clear();
		m_AnalyzeList.Clear();
		m_TextureNameList.Clear();
		// Textures from an earlier use are destroyed before the list is cleared, so they are not
		// left behind.
		foreach (CSpriteTexture loadTexture in m_LoadTextureList)
		{
			Util.Destroy(loadTexture.m_Texture2D);
		}
		m_LoadTextureList.Clear();
		m_FilePath = FilePath;
		m_FileName = FileName;
		m_isFadeIn = isFadeIn;
		m_fadeCount = 0;
		// Puts the menu background in the same starting state (alpha 0, scale 0.9) that
		// INITIALIZE_2 gives the scene, so the two fade in together.
		if (m_isFadeIn)
		{
			MenuBackground.SetAlpha(0f);
			MenuBackground.SetScale(0.9f);
		}
		SpriteStudioCursor.m_PrevTouchObject = null;
		m_Mode = MODE.LOAD;
	}

	/// <summary>
	/// Unregisters every touch rectangle by name, ends the scene and destroys the loaded textures.
	/// m_Root must already exist, so at least one Update must have run.
	/// </summary>
	public void Release()
	{
		for (int i = 0; i < m_TouchList.Count; i++)
		{
			InputManager.remove_touch_rect(m_TouchList[i].m_Name);
		}
		m_Root.Term();
		m_Root = null;
		m_AnimetionList.Clear();
		m_TouchList.Clear();
		m_AnalyzeList.Clear();
		m_TextureNameList.Clear();
		foreach (CSpriteTexture loadTexture in m_LoadTextureList)
		{
			Util.Destroy(loadTexture.m_Texture2D);
		}
		m_LoadTextureList.Clear();
	}

	/// <summary>
	/// Runs once per frame. The setup states are tested with separate ifs, so LOAD through
	/// INITIALIZE_3 can all finish in a single call. INITIALIZE_3 then returns, and fading or
	/// normal drawing begins on the next call.
	/// </summary>
	public void Update()
	{
		if (m_Mode == MODE.LOAD)
		{
			m_Root = new SSObject();
			string directoryName = System.IO.Path.GetDirectoryName(m_FilePath);
			string fileName = System.IO.Path.GetFileName(m_FilePath);
			// Drops everything from "_Control" onward, so "dir/menu_Control.x" loads
			// "dir/menu.ssb". A name without "_Control" keeps its extension, so "dir/menu.x" loads
			// "dir/menu.x.ssb".
			int controlIndex = fileName.IndexOf("_Control");
			if (controlIndex != -1)
			{
				fileName = fileName.Substring(0, controlIndex);
			}
			m_Root.Load(directoryName + "/" + fileName + ".ssb", false);
			m_Root.SetPriority(4001);
			m_Mode = MODE.INITIALIZE_1;
		}
		if (m_Mode == MODE.INITIALIZE_1)
		{
			// If no root is available, Update returns and tries again on the next frame.
			m_PartsRoot = GetSSPartsRoot();
			if (m_PartsRoot == null)
			{
				return;
			}
			m_PartsRoot.SetVisible(false);
			m_Mode = MODE.INITIALIZE_2;
		}
		// IsEnableAnalyze always returns true, so this step does not wait.
		if (m_Mode == MODE.INITIALIZE_2)
		{
			if (!IsEnableAnalyze())
			{
				return;
			}
			if (m_isFadeIn)
			{
				SetScale(0.9f, 0.9f);
				SetColorAlphaAll(0f);
			}
			AnalyzeObjectName();
			AnalyzeTextureName();
			ButtonVisibleOff();
			UpdateTouchRect();
			// The flag array is sized to the texture slot count, and SetTexture(int) can only be
			// used once it exists.
			m_ChangeMaterials = new bool[m_PartsRoot.m_tex.Length];
			for (int i = 0; i < m_ChangeMaterials.Length; i++)
			{
				m_ChangeMaterials[i] = false;
			}
			m_Mode = MODE.INITIALIZE_3;
		}
		// Draws once before the root is made visible, so the overlay text is in place and the
		// parts behind it are already hidden.
		if (m_Mode == MODE.INITIALIZE_3)
		{
			DrawAnalyze();
			m_Root.Update();
			m_Root.Draw();
			m_PartsRoot.SetVisible(m_InitRootVisible);
			m_Mode = MODE.NORMAL;
			if (m_isFadeIn)
			{
				m_Mode = MODE.FADE_IN;
			}
			return;
		}
		switch (m_Mode)
		{
		// Each frame the scale and alpha follow a sine curve. Count 1 gives rate sin(30°)=0.5, so
		// scale 0.95 and alpha 0.5. Count 2 gives rate about 0.866, so scale about 0.987. On count
		// 3 both snap to 1 and the mode becomes NORMAL.
		case MODE.FADE_IN:
			m_fadeCount++;
			if (m_fadeCount == 3)
			{
				SetScale(1f, 1f);
				SetColorAlphaAll(1f);
				MenuBackground.SetAlpha(1f);
				MenuBackground.SetScale(1f);
				m_Mode = MODE.NORMAL;
			}
			else
			{
				float rate = Mathf.Sin((float)Math.PI / 2f * ((float)m_fadeCount / 3f));
				float scale = 0.9f + 0.1f * rate;
				SetScale(scale, scale);
				float alpha = 1f * rate;
				SetColorAlphaAll(alpha);
				MenuBackground.SetAlpha(alpha);
				MenuBackground.SetScale(scale);
			}
			// Scaling moves the parts, so the overlay rectangles are read again before drawing.
			UpdateRect();
			DrawAnalyze();
			m_Root.Update();
			m_Root.Draw();
			break;
		// Touch rectangles added with AddTouchRect after setup are registered here on the next
		// normal frame.
		case MODE.NORMAL:
			DrawAnalyze();
			m_Root.Update();
			m_Root.Draw();
			UpdateTouchRect();
			MenuButton.UpdatePushButton(this);
			MenuButton.UpdateRemoveButton(this);
			break;
		// CollRelease sets the count to 0, so the first FADE_OUT frame asks the manager to remove
		// this object. Later frames only decrement the count.
		case MODE.FADE_OUT:
			if (m_fadeCount == 0)
			{
				SpriteStudioManager.RemoveSpriteStudio(this);
			}
			m_fadeCount--;
			break;
		}
	}

	/// <summary>
	/// The root priority is set to 4001 at load, so this returns 4002 unless the priority is
	/// changed later.
	/// </summary>
	public int GetPriority()
	{
		return m_Root.m_priority + 1;
	}

	public void SetPos(float x, float y, float z)
	{
		m_Root.SetPos(x, y, z);
	}

	public void SetScale(float x, float y)
	{
		m_Root.SetScale(x, y);
	}

	public void SetActive(bool IsActive)
	{
		m_Root.SetVisible(IsActive);
	}

	/// <summary>
	/// Changes the visibility of every part and also of its overlay text, so DrawAnalyze follows
	/// the same visibility.
	/// </summary>
	public void SetVisible(bool IsVisible)
	{
		foreach (SSObject.Parts parts in m_Root.m_parts_list)
		{
			SetVisible(parts.name, IsVisible);
			SetVisibleAnalyzeData(parts.name, IsVisible);
		}
	}

	/// <summary>
	/// Names that do not match a part are ignored and nothing is logged.
	/// </summary>
	public void SetVisible(string ObjectName, bool IsVisible)
	{
		SSObject.Parts parts = m_Root.GetParts(ObjectName);
		if (parts != null)
		{
			m_Root.SetPartsVisible(parts, IsVisible);
		}
	}

	public SSObject GetSSPartsRoot()
	{
		return m_Root;
	}

	/// <summary>
	/// If the part is not found, the name is logged and no color is changed.
	/// </summary>
	public void SetColorRGB(string ObjectName, float r, float g, float b)
	{
		SSObject.Parts parts = m_Root.GetParts(ObjectName);
		if (parts == null)
		{
			Debug.Log("指定したオブジェクトが見つかりません ObjectName:" + ObjectName);
		}
		else
		{
			m_Root.SetPartsColor(parts, new Color(r, g, b));
		}
	}

	public void SetColorAlpha(string ObjectName, float a)
	{
		SSObject.Parts parts = m_Root.GetParts(ObjectName);
		if (parts == null)
		{
			Debug.Log("指定したオブジェクトが見つかりません ObjectName:" + ObjectName);
		}
		else
		{
			m_Root.SetPartsAlpha(parts, a);
		}
	}

	/// <summary>
	/// Also fades the overlay text, because DrawAnalyze takes its alpha from each part.
	/// </summary>
	public void SetColorAlphaAll(float a)
	{
		foreach (SSObject.Parts parts in m_Root.m_parts_list)
		{
			m_Root.SetPartsAlpha(parts, a);
		}
	}

	/// <summary>
	/// Loads each file name at most once. A second call with the same name returns without loading
	/// again.
	/// </summary>
	public void LoadTexture(string FileName)
	{
		for (int i = 0; i < m_LoadTextureList.Count; i++)
		{
			if (m_LoadTextureList[i].m_FileName == FileName)
			{
				return;
			}
		}
		Texture2D texture2D = Util.LoadTexture(FileName);
		CSpriteTexture cSpriteTexture = new CSpriteTexture();
		cSpriteTexture.m_FileName = FileName;
		cSpriteTexture.m_Texture2D = texture2D;
		m_LoadTextureList.Add(cSpriteTexture);
	}

	/// <summary>
	/// The list index follows m_tex order, which GetTextureID and SetTexture(int) depend on.
	/// </summary>
	private void AnalyzeTextureName()
	{
		for (int i = 0; i < m_Root.m_tex.Length; i++)
		{
			string name = m_Root.m_tex[i].m_tex.name;
			MenuButton.LoadPushButtonTexture(this, name);
			m_TextureNameList.Add(name);
		}
	}

	/// <summary>
	/// Hides these button parts if they are present; missing names have no effect.
	/// </summary>
	private void ButtonVisibleOff()
	{
		SetVisible("btn_close", false);
		SetVisible("btn_info", false);
		SetVisible("btn_exit", false);
		SetVisible("btn_return", false);
		SetVisible("btn_stop", false);
		SetVisible("btn_change", false);
		SetVisible("btn_kettei", false);
		SetVisible("btn_close_1", false);
	}

	/// <summary>
	/// Binds four texture slots to files by name. A file only takes effect if LoadTexture loaded it
	/// first; otherwise nothing changes.
	/// </summary>
	private void PageFeedButton()
	{
		SetTexture("L_btn", "menu/btn/L_btn.png");
		SetTexture("R_btn", "menu/btn/R_btn.png");
		SetTexture("btn_return", "menu/btn_en/btn_return.png");
		SetTexture("btn_joho", "menu/btn_en/btn_joho.png");
	}

	/// <summary>
	/// Returns the first slot whose texture name matches, or -1 when there is no match.
	/// </summary>
	public int GetTextureID(string TextureName)
	{
		for (int i = 0; i < m_TextureNameList.Count; i++)
		{
			if (m_TextureNameList[i] == TextureName)
			{
				return i;
			}
		}
		return -1;
	}

	public void SetTexture(string ObjectTextureName, Texture2D Texture)
	{
		int textureID = GetTextureID(ObjectTextureName);
		if (0 <= textureID)
		{
			SetTexture(textureID, Texture);
		}
	}

	/// <summary>
	/// Does nothing unless the slot name exists and LoadTexture has already loaded this file name.
	/// </summary>
	public void SetTexture(string ObjectTextureName, string LoadTextureName)
	{
		int textureID = GetTextureID(ObjectTextureName);
		if (textureID >= 0)
		{
			for (int i = 0; i < m_LoadTextureList.Count; i++)
			{
				if (m_LoadTextureList[i].m_FileName == LoadTextureName)
				{
					SetTexture(textureID, m_LoadTextureList[i].m_Texture2D);
				}
			}
		}
	}

	/// <summary>
	/// Needs m_ChangeMaterials, so it must not be called before INITIALIZE_2. Index must lie within
	/// the texture slot range.
	/// </summary>
	public void SetTexture(int Index, Texture2D Texture)
	{
		m_PartsRoot.ChangeTexture(Index, Texture);
		m_ChangeMaterials[Index] = true;
	}

	/// <summary>
	/// Returns a zero Rect and logs the name when the part does not exist.
	/// </summary>
	public Rect GetSpriteRect(string ObjectName)
	{
		Rect result = default(Rect);
		SSObject.Parts parts = m_Root.GetParts(ObjectName);
		if (parts == null)
		{
			Debug.Log("指定したオブジェクトが見つかりません ObjectName:" + ObjectName);
			return result;
		}
		return m_Root.GetPartsRect(parts);
	}

	/// <summary>
	/// Places the transform's world origin at (480,270) and flips y, then adds the scaled vertex.
	/// For example, position (0,0), scale 1 and vertex (10,5) give (490,275).
	/// </summary>
	private Vector2 GetVertexPos(Script_SpriteStudio_Triangle2 SST2, int Index)
	{
		float posX = SST2.transform.position.x + 480f;
		float posY = 0f - SST2.transform.position.y + 270f;
		float scaleX = SST2.transform.lossyScale.x;
		float scaleY = SST2.transform.lossyScale.y;
		Vector3 vertex = SST2.DataMesh.Mesh.vertices[Index];
		float vertexX = vertex.x * scaleX;
		float vertexY = vertex.y * scaleY;
		Vector2 result = default(Vector2);
		result.x = vertexX + posX;
		result.y = vertexY + posY;
		return result;
	}

	public void AddTouchRect(string ObjectName, float Scale = 1f, bool InitEnable = true)
	{
		AddTouchRect(ObjectName, Scale, Scale, InitEnable);
	}

	/// <summary>
	/// A name that is already in the list is ignored, so the first scale values given stay in use.
	/// </summary>
	public void AddTouchRect(string ObjectName, float ScaleX, float ScaleY, bool InitEnable = true)
	{
		for (int i = 0; i < m_TouchList.Count; i++)
		{
			if (m_TouchList[i].m_Name == ObjectName)
			{
				return;
			}
		}
		CSpriteTouch cSpriteTouch = new CSpriteTouch();
		cSpriteTouch.m_Name = ObjectName;
		cSpriteTouch.m_ScaleX = ScaleX;
		cSpriteTouch.m_ScaleY = ScaleY;
		cSpriteTouch.m_IsInitEnable = InitEnable;
		cSpriteTouch.m_IsAdd = false;
		m_TouchList.Add(cSpriteTouch);
	}

	/// <summary>
	/// Registers each pending entry once, then marks it so later calls skip it.
	/// </summary>
	private void UpdateTouchRect()
	{
		for (int i = 0; i < m_TouchList.Count; i++)
		{
			if (m_TouchList[i].m_IsAdd)
			{
				continue;
			}
			Rect spriteRect = GetSpriteRect(m_TouchList[i].m_Name);
			// Grows the rectangle about its center. Width 100 with ScaleX 1.2 gives extend 0.2, so
			// x moves left by 10 and width becomes 120.
			float extendX = m_TouchList[i].m_ScaleX - 1f;
			float extendY = m_TouchList[i].m_ScaleY - 1f;
			spriteRect.x -= spriteRect.width * extendX / 2f;
			spriteRect.y -= spriteRect.height * extendY / 2f;
			spriteRect.width += spriteRect.width * extendX;
			spriteRect.height += spriteRect.height * extendY;
			m_TouchList[i].m_IsAdd = true;
			InputManager.add_touch_rect(spriteRect, m_TouchList[i].m_Name, true, m_TouchList[i].m_IsInitEnable);
		}
	}

	/// <summary>
	/// Has no body, so calls to this and the other animation methods below have no effect.
	/// </summary>
	public void PlayAnimetion(string AnimetionName, int Count, float Speed)
	{
	}

	public void PlayAnimetion(int Index, int Count, float Speed)
	{
	}

	public void SetAnimetion(string AnimetionName, int Count, float Speed)
	{
	}

	public void AddAnimetion(string Name, int Count, float Speed)
	{
	}

	private void SetNextAnimetion()
	{
	}

	/// <summary>
	/// Always returns false.
	/// </summary>
	public bool IsPlayAnimetion()
	{
		return false;
	}

	/// <summary>
	/// Decomposes every part name and stores the text to draw, its rectangle and visibility true.
	/// This is what DrawAnalyze iterates.
	/// </summary>
	public void AnalyzeObjectName()
	{
		m_AnalyzeList.Clear();
		foreach (SSObject.Parts parts in m_Root.m_parts_list)
		{
			NameData data = NameDecompose.decompose(parts.name);
			CSpriteAnalyze cSpriteAnalyze = new CSpriteAnalyze();
			cSpriteAnalyze.SSTriangle2 = parts;
			cSpriteAnalyze.Data = data;
			cSpriteAnalyze.DrawString = GetStringFromAnalyzeData(cSpriteAnalyze);
			cSpriteAnalyze.DrawRect = GetSpriteRect(parts.name);
			cSpriteAnalyze.IsVisible = true;
			m_AnalyzeList.Add(cSpriteAnalyze);
		}
	}

	public bool IsEnableAnalyze()
	{
		return true;
	}

	/// <summary>
	/// Returns partydata[24] when partydata[149] is 0; otherwise it returns 1.
	/// </summary>
	private int GetPlayerNum()
	{
		if (Work.partydata[149] == 0)
		{
			return Work.partydata[24];
		}
		return 1;
	}

	/// <summary>
	/// Reads each entry's rectangle again so the text follows parts that have moved or been scaled.
	/// </summary>
	public void UpdateRect()
	{
		for (int i = 0; i < m_AnalyzeList.Count; i++)
		{
			m_AnalyzeList[i].DrawRect = GetSpriteRect(m_AnalyzeList[i].SSTriangle2.name);
		}
	}

	/// <summary>
	/// Does nothing unless SpriteStudioManager enables it. Entries with empty text are skipped, so
	/// their parts stay drawn as sprites.
	/// </summary>
	public void DrawAnalyze()
	{
		if (!SpriteStudioManager.m_IsEnableAnalyze)
		{
			return;
		}
		for (int i = 0; i < m_AnalyzeList.Count; i++)
		{
			if (!(m_AnalyzeList[i].DrawString == string.Empty))
			{
				Rect drawRect = m_AnalyzeList[i].DrawRect;
				int drawX = (int)drawRect.x;
				int drawY = (int)drawRect.y;
				// basePointLR 1 anchors the text at the right edge and 4 at the horizontal center.
				// Any other value uses the left edge.
				if (m_AnalyzeList[i].Data.basePointLR == 1)
				{
					drawX = (int)(drawRect.x + drawRect.width);
					drawY = (int)drawRect.y;
				}
				else if (m_AnalyzeList[i].Data.basePointLR == 4)
				{
					drawX = (int)(drawRect.x + drawRect.width / 2f);
					drawY = (int)drawRect.y;
				}
				Color color = m_AnalyzeList[i].Data.GetColor();
				color.a = m_AnalyzeList[i].SSTriangle2.GetAlpha();
				int basePointLR = m_AnalyzeList[i].Data.basePointLR;
				int basePointUCB = m_AnalyzeList[i].Data.basePointUCB;
				// The scale is the smaller of 1 and rect height / font size, but only for strings
				// IsScaleString accepts. For height 20 and font size 40 the scale is 0.5, and the
				// text moves down by 10.
				float stringScale = 1f;
				float widthScale = drawRect.width / (float)GS.StrDot(m_AnalyzeList[i].DrawString);
				float heightScale = drawRect.height / (float)GS.m_font[GS.m_font_id].fontSize;
				if (heightScale < stringScale)
				{
					stringScale = heightScale;
				}
				if (1f < stringScale)
				{
					stringScale = 1f;
				}
				if (!SpriteStudioCursor.IsScaleString(m_AnalyzeList[i].DrawString))
				{
					stringScale = 1f;
				}
				if (stringScale < 1f)
				{
					drawY = (int)drawRect.y + (int)((float)drawRect.height * (1f - stringScale));
				}
				// Text is drawn only when both this entry and the root are visible.
				if (m_AnalyzeList[i].IsVisible && m_PartsRoot.m_visible)
				{
					GS.DrawStringMenu(m_AnalyzeList[i].DrawString, drawX, drawY, 0, color, GS.FontEffect.SHADOW, basePointLR, basePointUCB, stringScale);
				}
				// The sprite is hidden even when the text is not drawn, so an entry with text
				// never shows its own image.
				m_AnalyzeList[i].SSTriangle2.FlagHideForce = true;
			}
		}
	}

	/// <summary>
	/// Returns the first entry whose part name matches, or null.
	/// </summary>
	public CSpriteAnalyze GetAnalyzeData(string ObjectName)
	{
		for (int i = 0; i < m_AnalyzeList.Count; i++)
		{
			if (m_AnalyzeList[i].SSTriangle2.name == ObjectName)
			{
				return m_AnalyzeList[i];
			}
		}
		return null;
	}

	public void SetVisibleAnalyzeData(string ObjectName, bool IsVisible)
	{
		CSpriteAnalyze analyzeData = GetAnalyzeData(ObjectName);
		if (analyzeData != null)
		{
			analyzeData.IsVisible = IsVisible;
		}
	}

	/// <summary>
	/// Builds the overlay text. Type 0 yields message text, type 3 yields numbers read from Work
	/// data, and the part "kounyu" yields "1". Anything else yields empty text, so no overlay is
	/// drawn. Some branches rewrite Analyze.Data, and the rewritten values stay in the entry.
	/// </summary>
	public string GetStringFromAnalyzeData(CSpriteAnalyze Analyze)
	{
		int playerNum = GetPlayerNum();
		if (Analyze.Data.type == 0)
		{
			if (Analyze.Data.data1 == 0)
			{
				// serialNumber counts from 1, so serial 1 reads memberdata[0].
				int memberIndex = Analyze.Data.serialNumber - 1;
				int memberId = Work.memberdata[memberIndex][0] & 0x7FFF;
				Analyze.Data.data2 = memberId + 1;
				if (playerNum <= memberIndex)
				{
					// A single space, not empty text, so DrawAnalyze still handles this entry and
					// hides its sprite.
					return " ";
				}
			}
			if (Analyze.Data.data1 == 8)
			{
				Analyze.Data.data2 = Work.partydata[27] + 1;
			}
			// Only for the part "mtxt_place_n": it becomes data1 1, with data2 taken from the
			// floor info for partydata[0] & 0x1FF.
			if (Analyze.Data.data1 == 18 && Analyze.SSTriangle2.name == "mtxt_place_n")
			{
				Analyze.Data.data1 = 1;
				BgMap.FloorInfo floorInfo = BgMap.GetFloorInfo(Work.partydata[0] & 0x1FF, true);
				Analyze.Data.data2 = floorInfo.name_id;
			}
			return Analyze.Data.GetMessageText();
		}
		if (Analyze.Data.type == 3)
		{
			if (Analyze.Data.data1 == 0)
			{
				int memberIndex = Analyze.Data.serialNumber - 1;
				if (playerNum <= memberIndex)
				{
					return " ";
				}
				return string.Empty + Work.memberdata[memberIndex][16];
			}
			if (Analyze.Data.data1 == 2)
			{
				return string.Empty + Work.partydata[25];
			}
			// Turns the entry into a type 0, data1 4 message and picks data2 by bit 0x80 of
			// memberdata[0][3].
			if (Analyze.Data.data1 == 3)
			{
				Analyze.Data.type = 0;
				Analyze.Data.data1 = 4;
				if ((Work.memberdata[0][3] & 0x80) == 0)
				{
					Analyze.Data.data2 = 241;
				}
				if ((Work.memberdata[0][3] & 0x80) != 0)
				{
					Analyze.Data.data2 = 242;
				}
				return Analyze.Data.GetMessageText();
			}
			if (Analyze.Data.data1 == 1)
			{
				return string.Empty + Work.memberdata[0][18];
			}
			if (Analyze.Data.data1 == 23)
			{
				return string.Empty + Work.memberdata[0][19];
			}
			if (Analyze.Data.data1 == 4)
			{
				return string.Empty + Work.memberdata[0][20];
			}
			if (Analyze.Data.data1 == 24)
			{
				return string.Empty + Work.memberdata[0][21];
			}
			if (Analyze.Data.data1 == 5)
			{
				return string.Empty + Work.memberdata[0][22];
			}
			if (Analyze.Data.data1 == 25)
			{
				return string.Empty + Work.memberdata[0][23];
			}
			if (Analyze.Data.data1 == 6)
			{
				return string.Empty + Work.memberdata[0][128];
			}
			if (Analyze.Data.data1 == 7)
			{
				return string.Empty + Work.memberdata[0][129];
			}
			if (Analyze.Data.data1 == 8)
			{
				return string.Empty + Work.memberdata[0][131];
			}
			if (Analyze.Data.data1 == 9)
			{
				return string.Empty + Work.memberdata[0][133];
			}
			if (Analyze.Data.data1 == 10)
			{
				return "1";
			}
			if (Analyze.Data.data1 == 13)
			{
				return string.Empty + Work.memberdata[0][85];
			}
			if (Analyze.Data.data1 == 18)
			{
				return string.Empty + Work.partydata[684];
			}
			if (Analyze.Data.data1 == 20)
			{
				return "1";
			}
			if (Analyze.Data.data1 == 21)
			{
				return "1";
			}
			if (Analyze.Data.data1 == 26)
			{
				return "1";
			}
			if (Analyze.Data.data1 == 27)
			{
				return "9";
			}
		}
		if (Analyze.SSTriangle2.name == "kounyu")
		{
			return "1";
		}
		return string.Empty;
	}

	/// <summary>
	/// Writes every decoded field of a name, and its message text, to the debug log.
	/// </summary>
	public void Analyze(string ObjectName)
	{
		Debug.Log("==================================================");
		Debug.Log("Analyze:" + ObjectName);
		NameData nameData = NameDecompose.decompose(ObjectName);
		Debug.Log("name:" + nameData.name);
		Debug.Log("type:" + nameData.type);
		Debug.Log("serialNumber:" + nameData.serialNumber);
		Debug.Log("data1:" + nameData.data1);
		Debug.Log("data2:" + nameData.data2);
		Debug.Log("isShadow:" + nameData.isShadow);
		Debug.Log("basePointLR:" + nameData.basePointLR);
		Debug.Log("basePointUCB:" + nameData.basePointUCB);
		Debug.Log("GetMessageText:" + nameData.GetMessageText());
		Debug.Log("==================================================");
	}

	public void SetInitRootVisible(bool IsVisible)
	{
		m_InitRootVisible = IsVisible;
	}

	public void SetRootVisible(bool IsVisible)
	{
		m_PartsRoot.SetVisible(IsVisible);
	}

	public bool IsActive()
	{
		return m_Root.m_visible;
	}

	/// <summary>
	/// True from INITIALIZE_3 (value 3) onward, except during FADE_OUT.
	/// </summary>
	public bool IsReady()
	{
		if (3 <= (int)m_Mode && m_Mode != MODE.FADE_OUT)
		{
			return true;
		}
		return false;
	}

	public bool IsNormal()
	{
		return MODE.NORMAL == m_Mode;
	}

	/// <summary>
	/// Starts removal. The next Update calls SpriteStudioManager.RemoveSpriteStudio.
	/// </summary>
	public void CollRelease()
	{
		m_Mode = MODE.FADE_OUT;
		m_fadeCount = 0;
	}

	public string GetFilePath()
	{
		return m_FilePath;
	}

	public string GetFileName()
	{
		return m_FileName;
	}
}
