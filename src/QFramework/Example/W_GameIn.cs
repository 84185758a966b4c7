using NORNETIA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// Race HUD: mission and time labels, the pedals that drive the car's m_input, and the camera
	/// button that steps the saved view.
	/// </summary>
	public class W_GameIn : UIPanel
	{
		[SerializeField]
		public Text MissionCountText;
		[SerializeField]
		public Text TimeText;
		[SerializeField]
		public Button CameraButton;
		[SerializeField]
		public Button AccleButton;
		[SerializeField]
		public Button brakeButton;

		public bool isAccel;
		public bool isBrake;
		public ThirdCamera thirdCamera;
		public ThirdCamera thirdCamera02;

		protected override void InitUI(IUIData uiData = null)
		{
			MissionCountText.text = $"第{GameInst<MainUIManager>.Inst.curMission.ToString()}关";
			AddPedal(AccleButton, EventTriggerType.PointerDown, () => { isAccel = true; SetEngine(CarEngineSound.EngineState.jiasu); });
			AddPedal(AccleButton, EventTriggerType.PointerUp, () => { isAccel = false; SetEngine(CarEngineSound.EngineState.None); });
			AddPedal(brakeButton, EventTriggerType.PointerDown, () => { isBrake = true; SetEngine(CarEngineSound.EngineState.jiansu); });
			AddPedal(brakeButton, EventTriggerType.PointerUp, () => { isBrake = false; SetEngine(CarEngineSound.EngineState.None); });
			CameraButton.onClick.AddListener(() =>
			{
				GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);
				CameraType(true, false);
			});
		}

		private void AddPedal(Button pedal, EventTriggerType type, UnityEngine.Events.UnityAction action)
		{
			var entry = new EventTrigger.Entry { eventID = type };
			entry.callback.AddListener(data => action());
			pedal.GetComponent<EventTrigger>().triggers.Add(entry);
		}

		private void SetEngine(CarEngineSound.EngineState state)
		{
			// The car and its engine sound exist only once the mission has loaded.
			if (CarEngineSound.GetInst() != null)
			{
				CarEngineSound.GetInst().SetEngine(state);
			}
		}

		/// <summary>
		/// A hidden pedal gets no release, so the pedals let go when the race ends.
		/// </summary>
		protected override void OnHide()
		{
			base.OnHide();
			isAccel = isBrake = false;
		}

		private void Update()
		{
			if (GameInst<CurvyMyCarTranslate>.Inst != null)
			{
				GameInst<CurvyMyCarTranslate>.Inst.m_input = isAccel ? 1 : isBrake ? -1 : 0;
			}
		}

		/// <summary>
		/// Views: 0 first person, 1 third person, 2 far third person, saved under CAMERAMODE.
		/// change steps to the next view that exists; broke shows the first-person view broken.
		/// </summary>
		public void CameraType(bool change, bool broke)
		{
			// The car's models and cameras are made in its Start, so right after it is created there
			// is no view to show yet.
			CurvyMyCarTranslate car = GameInst<CurvyMyCarTranslate>.Inst;
			if (car == null || car.firstScreen == null)
			{
				return;
			}
			GameObject[] views = { car.firstScreen, thirdCamera != null ? thirdCamera.gameObject : null, thirdCamera02 != null ? thirdCamera02.gameObject : null };
			int mode = PlayerPrefs.GetInt(UserInfo.CAMERAMODE, 0);
			if (change)
			{
				do
				{
					mode = (mode + 1) % views.Length;
				} while (views[mode] == null);
				PlayerPrefs.SetInt(UserInfo.CAMERAMODE, mode);
			}
			if (broke || views[mode] == null)
			{
				mode = 0;
			}
			for (int i = 0; i < views.Length; i++)
			{
				if (views[i] != null)
				{
					views[i].SetActive(i == mode);
				}
			}
			car.thirdScreen.SetActive(mode != 0);
			car.brokenGlass.enabled = broke;
		}
	}
}
