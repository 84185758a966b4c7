/*
 * Sets the look of a mission scene on Start. SetSeason picks the skybox and fog colour for
 * curSeason, then SetGround shows the one ground, out of the four held by MainUIManager, that
 * matches curSceneGroun. The two enums are set separately, so any season can pair with any ground.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
	public enum Seasons
	{
		Spring,
		Summer,
		Autumn,
		Winter
	}

	public enum SceneGroun
	{
		GRASS,
		SEA,
		Autumn,
		Winter
	}

	public Seasons curSeason;

	public SceneGroun curSceneGroun;

	public float groundY = -0.5f;

	private void Start()
	{
		SetSeason();
		SetGround();
	}

	private void Update()
	{
	}

	private void SetGround()
	{
		// Does nothing when no MainUIManager is in the scene.
		if (!(GameInst<MainUIManager>.Inst == null))
		{
			// All four grounds are hidden first, so only the matching one ends up visible.
			GameInst<MainUIManager>.Inst.gameGround_Grass.SetActive(value: false);
			GameInst<MainUIManager>.Inst.gameGround_Sea.SetActive(value: false);
			GameInst<MainUIManager>.Inst.gameGround_Autumn.SetActive(value: false);
			GameInst<MainUIManager>.Inst.gameGround_Winter.SetActive(value: false);
			switch (curSceneGroun)
			{
			case SceneGroun.GRASS:
				GameInst<MainUIManager>.Inst.gameGround_Grass.SetActive(value: true);
				break;
			case SceneGroun.SEA:
				GameInst<MainUIManager>.Inst.gameGround_Sea.SetActive(value: true);
				break;
			case SceneGroun.Autumn:
				GameInst<MainUIManager>.Inst.gameGround_Autumn.SetActive(value: true);
				// Only the Autumn and Winter grounds are moved, to world (0, groundY, 0); groundY
				// defaults to -0.5.
				GameInst<MainUIManager>.Inst.gameGround_Autumn.transform.position = new Vector3(0f, groundY, 0f);
				break;
			case SceneGroun.Winter:
				GameInst<MainUIManager>.Inst.gameGround_Winter.SetActive(value: true);
				GameInst<MainUIManager>.Inst.gameGround_Winter.transform.position = new Vector3(0f, groundY, 0f);
				break;
			}
		}
	}

	private void SetSeason()
	{
		// Skybox and fog colour are global RenderSettings, so the last Mission to start decides
		// them.
		switch (curSeason)
		{
		case Seasons.Spring:
			RenderSettings.skybox = GameInst<MainUIManager>.Inst.SpringMat;
			RenderSettings.fogColor = new Color(0.5f, 0.6f, 0.7f);
			break;
		case Seasons.Summer:
			RenderSettings.skybox = GameInst<MainUIManager>.Inst.SummerMat;
			RenderSettings.fogColor = new Color(0.5f, 1f, 1f);
			break;
		case Seasons.Autumn:
			RenderSettings.skybox = GameInst<MainUIManager>.Inst.AutumnMat;
			RenderSettings.fogColor = new Color(0.6f, 0.3f, 0.2f);
			break;
		case Seasons.Winter:
			RenderSettings.skybox = GameInst<MainUIManager>.Inst.WinterMat;
			RenderSettings.fogColor = new Color(0.65f, 0.69f, 0.7f);
			break;
		}
	}
}
