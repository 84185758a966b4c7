/*
 * Scene singleton behind the match controls. Press and release handlers for throttle and brake
 * write the CurvyMyCar input, a camera toggle switches between two screens, and Restart reloads
 * SampleScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MatchUIManager : GameInst<MatchUIManager>
{
	public GameObject restartButton;

	public CurvyMyCar boxContraller;

	private bool _mIsCamera;

	private void Start()
	{
		restartButton.SetActive(value: false);
		isCamera = false;
	}

	private void Update()
	{
	}

	public void EnterYoumen()
	{
		// Input is 1 for throttle and -1 for brake. Either release writes 0, so releasing one
		// while holding the other also stops input.
		GameInst<CurvyMyCar>.Inst.m_input = 1f;
	}

	public void EnterYoumenUp()
	{
		GameInst<CurvyMyCar>.Inst.m_input = 0f;
	}

	public void EnterShache()
	{
		GameInst<CurvyMyCar>.Inst.m_input = -1f;
	}

	public void EnterShacheUp()
	{
		GameInst<CurvyMyCar>.Inst.m_input = 0f;
	}

	private bool isCamera
	{
		get
		{
			return _mIsCamera;
		}
		set
		{
			// Exactly one of the first and third screens is active; Start sets false, so the third
			// screen shows first.
			_mIsCamera = value;
            GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.firstScreen.SetActive(_mIsCamera);
            GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.thirdScreen.SetActive(!_mIsCamera);
        }
	}

	public void ClickCamera()
	{
		isCamera = !isCamera;
	}

	public void Restart()
	{
        SceneManager.LoadScene("SampleScene");
	}
}
