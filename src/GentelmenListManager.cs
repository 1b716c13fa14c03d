/*
 * Keeps the roster of gentlemen as the built-in rows of GentelmenList followed by add-on rows
 * appended at run time, with ExtendedGentelmanNames holding one id per row in the same order, so
 * an index into one list names the same entry in the other. Reset rolls both back to the built-in
 * part and disposes the textures the class holds, except atlas textures kept in the menu backup.
 * LoadGentelmanTexture loads spritesheets from PNG files on disk or from Resources under GFX/,
 * keeping them in CachedTextures or in the single temporary slot. Disposal follows one rule
 * throughout: a texture whose path or name contains .png is destroyed, any other is unloaded as a
 * resource.
 */
using System.Collections.Generic;
using System.IO;
using Google2u;
using UnityEngine;

public class GentelmenListManager : MonoBehaviour
{
	[System.Serializable]
	public class AdditionalVO
	{
		public string _VO_ID;

		public string _Path;
	}

	/// <summary>
	/// Maps a spritesheet id to the path that GetSpritesheetPath returns for it.
	/// </summary>
	[System.Serializable]
	public class AdditionalSpritesheet
	{
		public string _Spritesheet_ID;

		public string _Path;
	}

	/// <summary>
	/// One loaded texture keyed by the normalized path it was loaded from; _Path also decides how
	/// the texture is later disposed.
	/// </summary>
	public class TextureCache
	{
		public string _Path;

		public Texture2D _Texture;
	}

	/// <summary>
	/// Ids parallel to GentelmenList.Instance.Rows. Reset fills it with the built-in rowNames and
	/// AddGentelman appends to both lists together, so position i names Rows[i].
	/// </summary>
	private static List<string> ExtendedGentelmanNames = new List<string>();

	public static List<AdditionalVO> AdditionalVOList = new List<AdditionalVO>();

	public static List<AdditionalSpritesheet> AdditionalSpritesheetList = new List<AdditionalSpritesheet>();

	/// <summary>
	/// Makes Ini run Reset only on its first call; later calls do nothing.
	/// </summary>
	private static bool WasIni = false;

	public static List<TextureCache> CachedTextures = new List<TextureCache>();

	/// <summary>
	/// The single slot for temporary loads; each new temporary load disposes the previous texture
	/// unless it can be reused.
	/// </summary>
	public static TextureCache TemporaryTextureCache = new TextureCache();

	/// <summary>
	/// Atlas textures set aside by CreateAtlasBackup; Reset skips destroying any texture listed
	/// here.
	/// </summary>
	public static List<Texture2D> AllGentelmenAtlasTexturesInMenuBackup = new List<Texture2D>();

	public static List<Texture2D> AllGentelmenAtlasTextures = new List<Texture2D>();

	public static Rect AllGentelmenAtlasTextureLastFrameRect = Rect.zero;

	public static float AllGentelmenAtlasTextureLastMaxTop = 0f;

	public static bool AdditionalVOContains(string vo_id)
	{
		foreach (AdditionalVO additionalVO in AdditionalVOList)
		{
			if (additionalVO._VO_ID.ToLower() == vo_id.ToLower())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only built-in rows are searched, so an add-on gentleman that reuses a built-in VO id still
	/// counts as built in.
	/// </summary>
	public static bool CheckVOIsBuiltIn(string vo_id)
	{
		foreach (GentelmenListRow gentelman in GetGentelmanList(true))
		{
			if (gentelman._VO_ID.ToLower() == vo_id.ToLower())
			{
				if (GameSettings.Instance.ShowWorkshopLogs)
				{
					Debug.Log("VO " + vo_id + " is BuiltIn.");
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// This comparison is case-sensitive, unlike the other id lookups here, so "Sheet" and "sheet"
	/// differ.
	/// </summary>
	public static bool AdditionalSpritesheetContains(string spritesheet_id)
	{
		foreach (AdditionalSpritesheet additionalSpritesheet in AdditionalSpritesheetList)
		{
			if (additionalSpritesheet._Spritesheet_ID == spritesheet_id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Any id containing .png is treated as a file path and is never built in; other ids are
	/// compared case-insensitively with the built-in rows' _Spritesheet.
	/// </summary>
	public static bool CheckSpritesheetIsBuiltIn(string spritesheet_id)
	{
		if (!spritesheet_id.ToLower().Contains(".png"))
		{
			foreach (GentelmenListRow gentelman in GetGentelmanList(true))
			{
				if (gentelman._Spritesheet.ToLower() == spritesheet_id.ToLower())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Empty ids, built-in ids and add-on ids with no registered entry come back unchanged; only a
	/// registered add-on id is swapped for its _Path, e.g. id "x" registered with "mods/x.png"
	/// returns "mods/x.png".
	/// </summary>
	public static string GetSpritesheetPath(string spritesheet_id)
	{
		if (spritesheet_id.Length > 0 && !CheckSpritesheetIsBuiltIn(spritesheet_id))
		{
			foreach (AdditionalSpritesheet additionalSpritesheet in AdditionalSpritesheetList)
			{
				if (additionalSpritesheet._Spritesheet_ID.ToLower() == spritesheet_id.ToLower())
				{
					return additionalSpritesheet._Path;
				}
			}
		}
		return spritesheet_id;
	}

	/// <summary>
	/// Reset has to run before the roster is used, since it seeds ExtendedGentelmanNames, which is
	/// empty until then.
	/// </summary>
	public static void Ini()
	{
		if (!WasIni)
		{
			if (GameSettings.Instance.ShowOtherLogs)
			{
				Debug.Log("GentelmenListManager.Ini()");
			}
			WasIni = true;
			Reset();
		}
	}

	/// <summary>
	/// Runs only when the workshop controller is disabled, atlas regeneration is requested and no
	/// backup exists yet, so repeated calls keep the first backup.
	/// </summary>
	public static void CreateAtlasBackup()
	{
		if (!WorkshopController.Instance.enabled && WorkshopController.Instance.RegenerateAtlas && AllGentelmenAtlasTexturesInMenuBackup.Count <= 0)
		{
			foreach (Texture2D item in AllGentelmenAtlasTextures)
			{
				AllGentelmenAtlasTexturesInMenuBackup.Add(item);
				item.name += "_BACKUP";
			}
			OSAnimationManager.Instance.CreateCacheInMenuBackup();
		}
	}

	/// <summary>
	/// Walks backwards so RemoveAt does not skip the entry after a removed one; every entry holding
	/// tex2Remove is disposed and removed.
	/// </summary>
	public static void UnloadCachedTextures(Texture2D tex2Remove)
	{
		for (int index = CachedTextures.Count - 1; index >= 0; index--)
		{
			TextureCache textureCache = CachedTextures[index];
			if (textureCache != null && textureCache._Texture && textureCache._Texture == tex2Remove)
			{
				// Textures from a PNG path or with .png in their name were created at run time and
				// are destroyed; the rest came from Resources and are unloaded.
				if (textureCache._Path.ToLower().Contains(".png") || textureCache._Texture.name.ToLower().Contains(".png"))
				{
					if (GameSettings.Instance.ShowOtherLogs)
					{
						Debug.Log("DestroyImmediate(tc._Texture) " + textureCache._Texture.name);
					}
					Object.DestroyImmediate(textureCache._Texture, true);
				}
				else
				{
					Resources.UnloadAsset(textureCache._Texture);
				}
				CachedTextures.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Rows are cut back to the built-in count before the names are rebuilt from rowNames, which
	/// keeps Rows and ExtendedGentelmanNames the same length.
	/// </summary>
	public static void Reset()
	{
		if (GameSettings.Instance.ShowOtherLogs)
		{
			Debug.Log("GentelmenListManager.Reset");
		}
		if (GentelmenList.Instance.Rows.Count > GetBuiltInGentelmanNamesCount())
		{
			// Example: 40 built-in names and 43 rows removes the 3 add-on rows starting at index
			// 40.
			int builtInGentelmanNamesCount = GetBuiltInGentelmanNamesCount();
			int addOnRowCount = GentelmenList.Instance.Rows.Count - builtInGentelmanNamesCount;
			GentelmenList.Instance.Rows.RemoveRange(builtInGentelmanNamesCount, addOnRowCount);
		}
		foreach (TextureCache cachedTexture in CachedTextures)
		{
			// Entries whose texture is already destroyed are skipped; the list is cleared
			// afterwards either way.
			if (cachedTexture == null || !cachedTexture._Texture)
			{
				continue;
			}
			if (cachedTexture._Path.ToLower().Contains(".png") || cachedTexture._Texture.name.ToLower().Contains(".png"))
			{
				if (GameSettings.Instance.ShowOtherLogs)
				{
					Debug.Log("DestroyImmediate(tc._Texture) " + cachedTexture._Texture.name);
				}
				Object.DestroyImmediate(cachedTexture._Texture, true);
			}
			else
			{
				Resources.UnloadAsset(cachedTexture._Texture);
			}
		}
		CachedTextures.Clear();
		if (TemporaryTextureCache._Texture != null)
		{
			if (TemporaryTextureCache._Path.ToLower().Contains(".png") || TemporaryTextureCache._Texture.name.ToLower().Contains(".png"))
			{
				if (GameSettings.Instance.ShowOtherLogs)
				{
					Debug.Log("DestroyImmediate(TemporaryTextureCache._Texture) " + TemporaryTextureCache._Texture.name);
				}
				Object.DestroyImmediate(TemporaryTextureCache._Texture, true);
			}
			else
			{
				Resources.UnloadAsset(TemporaryTextureCache._Texture);
			}
		}
		// The temporary slot is emptied even when it held no texture.
		TemporaryTextureCache._Texture = null;
		TemporaryTextureCache._Path = string.Empty;
		ExtendedGentelmanNames.Clear();
		ExtendedGentelmanNames.AddRange(GentelmenList.Instance.rowNames);
		AdditionalVOList.Clear();
		AdditionalSpritesheetList.Clear();
		// Atlas textures also held in the menu backup survive; the atlas list itself is cleared,
		// so the backup list becomes the only reference kept here.
		foreach (Texture2D item in AllGentelmenAtlasTextures)
		{
			if (item == null)
			{
				continue;
			}
			bool isInMenuBackup = false;
			foreach (Texture2D backupTexture in AllGentelmenAtlasTexturesInMenuBackup)
			{
				if (item == backupTexture)
				{
					isInMenuBackup = true;
					break;
				}
			}
			if (!isInMenuBackup)
			{
				if (GameSettings.Instance.ShowOtherLogs)
				{
					Debug.Log("DestroyImmediate(tex) " + item.name);
				}
				Object.DestroyImmediate(item, true);
			}
		}
		AllGentelmenAtlasTextures.Clear();
		AllGentelmenAtlasTextureLastFrameRect = Rect.zero;
	}

	/// <summary>
	/// Returns a copy, whereas GetExtendedGentelmanNamesList hands out the live list.
	/// </summary>
	public static string[] GetGentelmanNames()
	{
		return ExtendedGentelmanNames.ToArray();
	}

	public static int GetBuiltInGentelmanNamesCount()
	{
		return GentelmenList.Instance.rowNames.Length;
	}

	public static bool IsBuiltInGentelman(string gentelmanID)
	{
		foreach (string rowName in GentelmenList.Instance.rowNames)
		{
			if (rowName == gentelmanID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Callers get the live list; adding or removing through it breaks its alignment with Rows.
	/// </summary>
	public static List<string> GetExtendedGentelmanNamesList()
	{
		return ExtendedGentelmanNames;
	}

	public static string GetGentelmanNameByIndex(int index)
	{
		return ExtendedGentelmanNames[index];
	}

	/// <summary>
	/// Finds the row by reference. Positions below the built-in count read rowNames, later ones
	/// read ExtendedGentelmanNames; a row not in Rows leaves rowIndex at -1 and yields an empty
	/// string.
	/// </summary>
	public static string GetGentelmanIDByGentelmenListRow(GentelmenListRow gentelmanRow)
	{
		bool isBuiltIn = false;
		int index = 0;
		int rowIndex = -1;
		foreach (GentelmenListRow row in GentelmenList.Instance.Rows)
		{
			if (row == gentelmanRow)
			{
				rowIndex = index;
				break;
			}
			index++;
		}
		if (rowIndex < GentelmenList.Instance.rowNames.Length)
		{
			isBuiltIn = true;
		}
		if (rowIndex >= 0)
		{
			if (isBuiltIn)
			{
				return GentelmenList.Instance.rowNames[rowIndex];
			}
			return ExtendedGentelmanNames[rowIndex];
		}
		return string.Empty;
	}

	/// <summary>
	/// With onlyBuiltIn the first built-in-count rows are copied, stopping early if Rows is
	/// shorter. The availability filter runs backwards over the copy so removals don't shift
	/// unvisited items; Rows itself is not changed.
	/// </summary>
	public static List<GentelmenListRow> GetGentelmanList(bool onlyBuiltIn = false, bool onlyAvailableInGame = false)
	{
		List<GentelmenListRow> list = new List<GentelmenListRow>();
		if (onlyBuiltIn)
		{
			int builtInGentelmanNamesCount = GetBuiltInGentelmanNamesCount();
			int index = 0;
			while (index < builtInGentelmanNamesCount && index < GentelmenList.Instance.Rows.Count)
			{
				list.Add(GentelmenList.Instance.Rows[index]);
				index++;
			}
		}
		else
		{
			list.AddRange(GentelmenList.Instance.Rows);
		}
		if (onlyAvailableInGame)
		{
			for (int index = list.Count - 1; index >= 0; index--)
			{
				if (!IsGentelmanAvailableInGame(list[index]))
				{
					list.RemoveAt(index);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Built-in ids resolve through GetRow; add-on ids are found by position in
	/// ExtendedGentelmanNames and read from Rows at the same index. Returns null when nothing
	/// matches or onlyBuiltIn excludes add-ons.
	/// </summary>
	public static GentelmenListRow GetGentelmanDesc(string gentelman_id, bool onlyBuiltIn = false)
	{
		bool isBuiltIn = false;
		foreach (string rowName in GentelmenList.Instance.rowNames)
		{
			if (rowName == gentelman_id)
			{
				isBuiltIn = true;
				break;
			}
		}
		if (isBuiltIn)
		{
			return GentelmenList.Instance.GetRow(gentelman_id);
		}
		if (!onlyBuiltIn)
		{
			for (int j = 0; j < ExtendedGentelmanNames.Count; j++)
			{
				if (ExtendedGentelmanNames[j] == gentelman_id)
				{
					return GentelmenList.Instance.Rows[j];
				}
			}
		}
		return null;
	}

	public static GentelmenListRow GetGentelmanDescByIndex(int index)
	{
		return GentelmenList.Instance.Rows[index];
	}

	public static bool IsGentelmanAvailableInGame(string gentelmanID)
	{
		return IsGentelmanAvailableInGame(GetGentelmanDesc(gentelmanID));
	}

	/// <summary>
	/// A row is unavailable only when it is locked, hidden and both _ToUnlock and _MultiUnlock are
	/// negative; a null row also counts as unavailable.
	/// </summary>
	public static bool IsGentelmanAvailableInGame(GentelmenListRow genRow)
	{
		if (genRow != null)
		{
			if (genRow._Locked && genRow._Hidden && genRow._ToUnlock < 0 && genRow._MultiUnlock < 0)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Appends id and row together to keep the parallel lists aligned; duplicates are not checked,
	/// and GetGentelmanDesc returns the first match.
	/// </summary>
	public static void AddGentelman(string new_id, GentelmenListRow new_gentelman)
	{
		if (GameSettings.Instance.ShowWorkshopLogs)
		{
			Debug.Log("AddGentelman: " + new_id);
		}
		ExtendedGentelmanNames.Add(new_id);
		GentelmenList.Instance.Rows.Add(new_gentelman);
	}

	/// <summary>
	/// Returns a texture for path, making a solid-colour placeholder when the file or resource is
	/// missing, and null only for an empty path. temporary_texture sends the result to the
	/// temporary slot instead of CachedTextures.
	/// </summary>
	public static Texture2D LoadGentelmanTexture(string path, bool temporary_texture = false, bool reloadTemporaryTexture = true)
	{
		// Backslashes become slashes so one file gives one cache key whichever separator the
		// caller used.
		path = path.Replace("\\", "/");
		if (GameSettings.Instance.ShowOtherLogs)
		{
			Debug.Log("LoadGentelmanTexture temp?" + temporary_texture + " path:" + path);
		}
		if (path.Length <= 0)
		{
			Debug.LogError("path.Length <= 0");
			return null;
		}
		bool isPngPath = path.ToLower().Contains(".png");
		Texture2D texture2D = null;
		TextureCache textureCache = null;
		if (temporary_texture)
		{
			// The temporary slot is reused only when reloading is turned off and the path matches
			// exactly.
			if (!reloadTemporaryTexture && TemporaryTextureCache._Texture && TemporaryTextureCache._Path == path)
			{
				return TemporaryTextureCache._Texture;
			}
			if (TemporaryTextureCache._Texture)
			{
				if (TemporaryTextureCache._Path.ToLower().Contains(".png") || TemporaryTextureCache._Texture.name.ToLower().Contains(".png"))
				{
					if (GameSettings.Instance.ShowOtherLogs)
					{
						Debug.Log("DestroyImmediate(TemporaryTextureCache) " + TemporaryTextureCache._Texture.name);
					}
					Object.DestroyImmediate(TemporaryTextureCache._Texture, true);
				}
				else
				{
					Resources.UnloadAsset(TemporaryTextureCache._Texture);
				}
				TemporaryTextureCache._Texture = null;
			}
		}
		else
		{
			// Cache keys compare case-sensitively. An entry whose texture was destroyed is
			// remembered and refilled below instead of adding a second entry.
			foreach (TextureCache cachedTexture in CachedTextures)
			{
				if (cachedTexture != null && cachedTexture._Path == path)
				{
					if (cachedTexture._Texture)
					{
						return cachedTexture._Texture;
					}
					textureCache = cachedTexture;
					break;
				}
			}
		}
		if (isPngPath)
		{
			texture2D = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			bool fileExists = false;
			if (File.Exists(path))
			{
				fileExists = true;
				byte[] data = File.ReadAllBytes(path);
				texture2D.LoadImage(data);
				// Sheets must be 2048 by 2048; any other size is blitted into a 2048 render
				// texture and read back, so a 1024 by 1024 file is stretched to double size.
				if (texture2D.width != 2048 || texture2D.height != 2048)
				{
					Debug.LogError("Wrong texture size! " + texture2D.width + " x " + texture2D.height);
					RenderTexture temporary = RenderTexture.GetTemporary(2048, 2048);
					temporary.name += "_RenderTexture_LoadGentelmanTexture";
					// ReadPixels copies from the active render texture, so it is set before the
					// read and cleared afterwards.
					RenderTexture.active = temporary;
					UnityEngine.Debug.Log("Resizing texture...");
					Graphics.Blit(texture2D, temporary);
					Texture2D resizedTexture = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);
					resizedTexture.name = "Wrong_Size_New_Texture2D_LoadGentelmanTexture";
					resizedTexture.ReadPixels(new Rect(0f, 0f, 2048f, 2048f), 0, 0);
					resizedTexture.filterMode = FilterMode.Point;
					resizedTexture.wrapMode = TextureWrapMode.Clamp;
					resizedTexture.Apply();
					RenderTexture.active = null;
					RenderTexture.ReleaseTemporary(temporary);
					Object.DestroyImmediate(texture2D, true);
					texture2D = resizedTexture;
				}
				else
				{
					texture2D.name = path;
					texture2D.filterMode = FilterMode.Point;
					texture2D.wrapMode = TextureWrapMode.Clamp;
					texture2D.Apply();
				}
			}
			if (!fileExists)
			{
				Debug.LogError("File not exist! " + path);
				if (GameSettings.Instance.ShowOtherLogs)
				{
					UnityEngine.Debug.Log("DestroyImmediate(texture)");
				}
				Object.DestroyImmediate(texture2D, true);
				// A missing file yields a solid yellow 2048 by 2048 texture; 4194304 is 2048 times
				// 2048, one colour per pixel.
				texture2D = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);
				texture2D.name += "No_Tex_From_File_New_Texture2D_LoadGentelmanTexture";
				Color[] yellowPixels = new Color[4194304];
				for (int j = 0; j < yellowPixels.Length; j++)
				{
					yellowPixels[j] = new Color(1f, 1f, 0f, 1f);
				}
				texture2D.SetPixels(yellowPixels);
				texture2D.filterMode = FilterMode.Point;
				texture2D.wrapMode = TextureWrapMode.Clamp;
				texture2D.Apply();
			}
		}
		else
		{
			string resourceName = path;
			// In tutorial modes a path equal to a tutorial gentleman's built-in spritesheet loads
			// the configured replacement sprite instead; if both gentlemen match, the second
			// override wins.
			if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER && (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL || GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_ADVANCED))
			{
				GentelmenListRow gentelmanOneDesc = GetGentelmanDesc(GameSettings.Instance.TutorialGentelmanOneID, true);
				if (gentelmanOneDesc != null && gentelmanOneDesc._Spritesheet == path && GameSettings.Instance.TutorialGentelmanOneSprite.Length > 0)
				{
					resourceName = GameSettings.Instance.TutorialGentelmanOneSprite;
					if (GameSettings.Instance.ShowOtherLogs)
					{
						UnityEngine.Debug.Log("TutorialGentelmanOneSprite " + resourceName);
					}
				}
				GentelmenListRow gentelmanTwoDesc = GetGentelmanDesc(GameSettings.Instance.TutorialGentelmanTwoID, true);
				if (gentelmanTwoDesc != null && gentelmanTwoDesc._Spritesheet == path && GameSettings.Instance.TutorialGentelmanTwoSprite.Length > 0)
				{
					resourceName = GameSettings.Instance.TutorialGentelmanTwoSprite;
					if (GameSettings.Instance.ShowOtherLogs)
					{
						UnityEngine.Debug.Log("TutorialGentelmanTwoSprite " + resourceName);
					}
				}
			}
			if (GameSettings.Instance.ShowOtherLogs)
			{
				Debug.Log("Load Asset Texture GFX/" + resourceName);
			}
			Sprite sprite = Resources.Load<Sprite>("GFX/" + resourceName);
			if (!sprite)
			{
				Debug.LogError("GFX/" + resourceName + " - Resource as PNG doesn't exist! Trying Load as Bytes.");
				// Fallback: the resource is read as a TextAsset and its bytes decoded as an image.
				TextAsset textAsset = Resources.Load("GFX/" + resourceName) as TextAsset;
				if (textAsset != null && textAsset.bytes.Length > 0)
				{
					texture2D = new Texture2D(2, 2, TextureFormat.RGBA32, false);
				}
				if (texture2D && texture2D.LoadImage(textAsset.bytes))
				{
					if (GameSettings.Instance.ShowOtherLogs)
					{
						Debug.Log("GFX/" + resourceName + " - Resource as Bytes Loaded successfully!");
					}
					// The .png suffix makes later disposal destroy this created texture instead of
					// unloading it.
					texture2D.name = resourceName + ".png";
				}
				else
				{
					if (texture2D)
					{
						UnityEngine.Object.Destroy(texture2D);
					}
					Debug.LogError("GFX/" + resourceName + " - Resource as Bytes doesn't exist! Creating Fake Texture");
					// With no image at all a magenta 2048 by 2048 placeholder is made.
					texture2D = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);
					texture2D.name += "No_GFX_New_Texture2D_LoadGentelmanTexture";
					Color[] magentaPixels = new Color[4194304];
					for (int k = 0; k < magentaPixels.Length; k++)
					{
						magentaPixels[k] = new Color(1f, 0f, 1f, 1f);
					}
					texture2D.SetPixels(magentaPixels);
				}
				if (textAsset)
				{
					Resources.UnloadAsset(textAsset);
				}
				texture2D.filterMode = FilterMode.Point;
				texture2D.wrapMode = TextureWrapMode.Clamp;
				texture2D.Apply();
			}
			else
			{
				// Sprite textures come from Resources; since this path has no .png, disposal later
				// unloads them.
				texture2D = sprite.texture;
			}
		}
		if (!texture2D)
		{
			Debug.LogError("texture doesn't exist!");
		}
		// Successful loads go to the temporary slot, refill a stale cache entry, or become a new
		// cache entry.
		if (texture2D)
		{
			if (temporary_texture)
			{
				TemporaryTextureCache._Texture = texture2D;
				TemporaryTextureCache._Path = path;
			}
			else if (textureCache != null)
			{
				textureCache._Texture = texture2D;
			}
			else
			{
				textureCache = new TextureCache();
				textureCache._Path = path;
				textureCache._Texture = texture2D;
				CachedTextures.Add(textureCache);
			}
		}
		return texture2D;
	}
}
