/*
 * Builds fighter objects from the gentleman descriptor table and looks up portrait sprites and
 * names. CreateGentelman instantiates the scene controller's prefab inactive, copies voice,
 * animation, spritesheet, sex and vulnerability data, picks the shown name by game type and side,
 * mirrors right-side fighters, lets the scene controller set it up, then activates it. The manager
 * is created lazily on first access and survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class GentelmanManager : MonoBehaviour {

	/// <summary>
	/// Created on first read of Instance as a new GameObject.
	/// </summary>
	private static GentelmanManager _Instance;
	public static GentelmanManager Instance {
		get {
			if( _Instance == null ) {
				GameObject go = new GameObject();
				go.name = "GentelmanManager";
				
				_Instance = go.AddComponent<GentelmanManager>();
				// Passing the component keeps its whole GameObject alive across scene loads.
				DontDestroyOnLoad( _Instance );
			}
			return _Instance;
		}
	}

	public Dictionary<string,Sprite> GentelmanPortaits = new Dictionary<string, Sprite>();
	
	private static int PortraitSize = 43;

	public PersonController CreateGentelman (string gentelmanID, string builtInGentelmanID, bool onLeft) {
		Debug.Log("CreateGentelman: "+gentelmanID);

		PersonController gentelmanController = Instantiate (SceneController.Instance.GentelmanControllerPrefab);
		// Stays inactive until every field is set and SetupGentelman has run; it is activated only
		// at the end.
		gentelmanController.gameObject.SetActive (false);

		Google2u.GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDesc (gentelmanID, false);
		gentelmanController.GentelmanID = gentelmanID;
		gentelmanController.BuiltInGentelmanID = builtInGentelmanID;

		gentelmanController.VoiceOverID = gentelmanDesc._VO_ID;
		gentelmanController.AlternativeVoiceOverID2Load = string.Empty;
		// A fallback voice is considered only when the workshop controller is active, the fighter
		// is not built in, its voice is external and a built-in ID was given; it takes the
		// built-in fighter's voice ID if that row exists and differs, otherwise it stays empty.
		if (WorkshopController.Instance && WorkshopController.Instance.enabled && !GentelmenListManager.IsBuiltInGentelman(gentelmanID) && WorkshopController.IsExternalVoice(gentelmanDesc._VO_ID) && builtInGentelmanID.Length > 0) {
			Google2u.GentelmenListRow gentelmanDescReserve = GentelmenListManager.GetGentelmanDesc (builtInGentelmanID, false);
			if (gentelmanDescReserve != null && gentelmanDesc._VO_ID != gentelmanDescReserve._VO_ID) {
				gentelmanController.AlternativeVoiceOverID2Load = gentelmanDescReserve._VO_ID;
			}
		}

		gentelmanController.AnimationScheme = gentelmanDesc._AnimationScheme;
		gentelmanController.Spritesheet = new GentelmanSpritesheet (gentelmanDesc._Spritesheet, gentelmanDesc._SpritesheetOffsetX, gentelmanDesc._SpritesheetOffsetY);
		gentelmanController.Male = gentelmanDesc._Male;

		// pokud hrajeme SP, tak clovek nema presnou informaci, na jakej stranu se ma vykreslit. podivat se znova do gamesettings podle cpu strany to uz identifikuje spravne
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
			// A side belongs to the local player when onLeft equals (NetGentelmanIndex == 0); e.g.
			// seat 1 with onLeft false gets the saved nickname. Either nickname falls back to the
			// descriptor name when empty.
			if (onLeft == (GameSettings.Instance.NetGentelmanIndex == 0)) {
				if(GameState.Instance.GetData().MultiNickName.Length > 0) {
					gentelmanController.GentelmanName = GameState.Instance.GetData().MultiNickName;
				} else {
					gentelmanController.GentelmanName = gentelmanDesc._Name;
				}
			} else {
				if(GameSettings.Instance.MultiOpponentNickName.Length > 0) {
					gentelmanController.GentelmanName = GameSettings.Instance.MultiOpponentNickName;	
				} else {
					gentelmanController.GentelmanName = gentelmanDesc._Name;
				}
			}
		} else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER) {

			if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL || GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_ADVANCED) {
				// Tutorial names apply only when both side and built-in ID match the configured
				// pair; if the name is still empty afterwards, the descriptor name is used.
				if (onLeft && builtInGentelmanID == GameSettings.Instance.TutorialGentelmanOneID) {
					gentelmanController.GentelmanName = GameSettings.Instance.TutorialGentelmanOneName;
				} else if (!onLeft && builtInGentelmanID == GameSettings.Instance.TutorialGentelmanTwoID) {
					gentelmanController.GentelmanName = GameSettings.Instance.TutorialGentelmanTwoName;
				}
				if (gentelmanController.GentelmanName.Length <= 0) {	// na pojistku..
					gentelmanController.GentelmanName = gentelmanDesc._Name;
				}
			} else {
				gentelmanController.GentelmanName = gentelmanDesc._Name;
			}

		} else {
			gentelmanController.GentelmanName = gentelmanDesc._Name;
		}

		gentelmanController.SetupVulnerabilities (gentelmanDesc._VulnerabilityDescShort, gentelmanDesc._Vulnerability);

		// A negative X scale mirrors right-side fighters; left-side ones keep a scale of 1.
		gentelmanController.transform.localScale = new Vector3 (!onLeft ? -1 : 1, 1, 1);

		SceneController.Instance.SetupGentelman (gentelmanController, onLeft);

		gentelmanController.gameObject.SetActive (true);
		return gentelmanController;
	}
	
	// gentelmanId is builtInId, not OSId
	public Sprite GetPortraitAndName(string gentelmanId, out string gentelmanName) {
		// When the descriptor is missing, the ID doubles as the name and the portrait is null.
		Google2u.GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDesc (gentelmanId, false);
		if (gentelmanDesc == null) {	// jistota
			Debug.LogError("GentelmanMenager.GetPortraitAndName gentelmanDesc == null");
			gentelmanName = gentelmanId;
			return null;
		}
		gentelmanName = gentelmanDesc._Name;
		return OSAnimationManager.Instance.GetPortrait (gentelmanDesc);
	}

	// index do GentelmanList
	public Sprite GetPortraitAndName(int index, out string gentelmanName) {
		string gentelmanId = GentelmenListManager.GetGentelmanNameByIndex( index );
		// The index must address an existing row, since the descriptor is used without a check.
		Google2u.GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDescByIndex (index);
		gentelmanName = gentelmanDesc._Name;	
		return OSAnimationManager.Instance.GetPortrait (gentelmanDesc);
	}
}
