/*
 * Runs a name-entry panel that checks each finished edit in order: empty text, no network, a local
 * word list loaded from Resources, then a remote query for the same name on another player's
 * record. A name that passes is saved by creating a remote record when the player has no stored
 * object id, or by updating the stored one. Right after the save is sent, the new name is shown in
 * the field, in the user data and in the car shop panel. A failed save puts all three back. Cancel
 * and OK close this panel, reopen the car shop, and may open the study guide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace QFramework.Example
{
	public class W_SetName : UIPanel
	{
		/// <summary>
		/// Taken from the main UI manager's object in InitUI; every query, create and update below
		/// goes through it.
		/// </summary>
		cn.bmob.api.BmobUnity bmobUnity;

		private W_SetNameData mData;
		public const string NAME = "W_SetName";
		
		[SerializeField]
		public InputField NamenInputField;
		[SerializeField]
		public Text NameText;
		[SerializeField]
		public Text ErrorText;
		[SerializeField]
		public Button CancelButton;
		[SerializeField]
		public Button OKButton;


		/// <summary>
		/// Every rejected or failed edit writes this back into the field, so a first rejection
		/// leaves the field empty.
		/// </summary>
		private string lastName = "";


		//存储分词后敏感词
		private List<string> SentiWords = new List<string>();


		/// <summary>
		/// Uses empty data when uiData is missing or of another type, then wires the three
		/// listeners where all the work happens.
		/// </summary>
		protected override void InitUI(IUIData uiData = null)
		{
			mData = uiData as W_SetNameData ?? new W_SetNameData();

			bmobUnity = GameInst<MainUIManager>.Inst.GetComponent<cn.bmob.api.BmobUnity>();

			ErrorText.gameObject.SetActive(false);

			NamenInputField.onEndEdit.AddListener((s =>
			{
				// Empty text is rejected before the network check, so it fails even offline.
				if (s == ""){
					ErrorText.gameObject.SetActive(true);
					ErrorText.text ="名字不能空";
					NamenInputField.text=lastName;
					return;
				}
				//没有网络
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					//提示改名失败
					ErrorText.gameObject.SetActive(true);
					ErrorText.text = "改名失败，没有网络";
					NamenInputField.text=lastName;
				}else{


					//加载本地敏感词
					UnityEngine.Object[] assetsArr;
					// Every asset in the folder is split on both line-break characters, so CRLF
					// files yield empty entries; those are skipped below because every string
					// contains the empty string.
					assetsArr = Resources.LoadAll("minganci");
					foreach (UnityEngine.Object textAsset_object in assetsArr) {
						TextAsset textAsset=UnityEngine.Object.Instantiate (textAsset_object) as TextAsset;
						SentiWords.AddRange(textAsset.text.Split(new char[] { '\n', '\r' }));
			
					}
					
			
			
					if (SentiWords== null) {
						ErrorText.gameObject.SetActive(true);
						ErrorText.text = "改名失败";
						NamenInputField.text=lastName;

					}else{
						// Matching is by substring, not whole word: with the entry "ab", the name
						// "xaby" is rejected.
						foreach (string item in SentiWords) {
							if(s.Contains(item)&&!item.Equals("")){
								Debug.Log("包含敏感词汇:"+item+",需要进行替换");
								ErrorText.gameObject.SetActive(true);
								ErrorText.text ="改名失败，包含敏感词";
								NamenInputField.text=lastName;
								return;
							}
						}
					

						// The lookup callback runs later, after InitUI has returned, so lastName
						// is read only when the reply arrives.
						cn.bmob.io.BmobQuery bmobQuery =new cn.bmob.io.BmobQuery();
						//选择要查询的列
						bmobQuery.Select(new string[] { "playername"});
						//执行查询
						bmobUnity.Find<GameScore>("PaoPaoTingTing", bmobQuery,( resp,  exception)=>{
							if (exception != null) {
								MonoBehaviour.print("查询失败, 失败原因为： " + exception.Message);
								ErrorText.gameObject.SetActive(true);
								ErrorText.text = "改名失败";
								NamenInputField.text=lastName;
								return ;
							} else {
								foreach (GameScore j in  resp.results) {
									MonoBehaviour.print("获取的对象为： " + j.playerName);
									//包含有相同的用户名
									if(j.playerName==s && j.objectId!=DataInst<UserInfo>.Inst.BmobObjectID){
										// The error shows only while this panel is open, but the
										// return happens either way, so nothing is saved.
										if (UIMgr.GetPanel("Resources/UI/W_SetName") != null)
										{
											ErrorText.gameObject.SetActive(true);
											ErrorText.text ="改名失败，用户名已存在";
											NamenInputField.text=lastName;
										
										}
										return ;

								}

								}





								// A failed save below puts back these names, switched right after the send.
								string oldName=lastName, oldUserName=DataInst<UserInfo>.Inst.UserName;
								// Captures the names from before this edit, so a late failure
								// reverts to them even if other edits happened since.
								Action restoreNames=()=>{
									NamenInputField.text=lastName=oldName;
									DataInst<UserInfo>.Inst.UserName=oldUserName;
									if (UIMgr.GetPanel("Resources/UI/W_CarShop") != null)
									{
										UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().NameText.text=oldUserName;
									}
								};
								// With no stored id, a record is created with zeroed counters, and
								// the returned id sends later renames to the update branch.
								if(string.IsNullOrEmpty(DataInst<UserInfo>.Inst.BmobObjectID)){
									//创建对象
									GameScore gameScore = new GameScore();
									gameScore.playerName =s;
									gameScore.score = 0;
									gameScore.chengjiu = 0;
									gameScore.xing = 0;
									bmobUnity.Create("PaoPaoTingTing",gameScore,( createresp,  createexception)=>{
										//如果出现错误
										if (createexception != null) {
											MonoBehaviour.print("保存失败, 失败原因为： " + createexception.Message);
											ErrorText.gameObject.SetActive(true);
											ErrorText.text ="服务器连接失败";
											restoreNames();
										} else {
											MonoBehaviour.print("保存成功, @" + createresp.createdAt);
											//获取objectId,便于修改
											DataInst<UserInfo>.Inst.BmobObjectID = createresp.objectId;
										}
									});
									

								}else{

									//修改对象
									GameScore gameScore = new GameScore();
									// Only playerName is filled in here, unlike the create branch.
									gameScore.playerName =s;
									bmobUnity.Update("PaoPaoTingTing",DataInst<UserInfo>.Inst.BmobObjectID,gameScore,( upresp,  upexception)=>{
										//如果出现错误
										if (upexception != null) {
											ErrorText.gameObject.SetActive(true);
											ErrorText.text="服务器连接失败";
											restoreNames();
											MonoBehaviour.print("查询失败, 失败原因为： " + upexception.Message);
   						
	   				// object not found for 的错误，说明是被删除了
											if(upexception.Message.Contains("object not found for "+DataInst<UserInfo>.Inst.BmobObjectID)){
												DataInst<UserInfo>.Inst.BmobObjectID="";
											}
											return;
										}
										MonoBehaviour.print("获取的对象为： " + upresp.updatedAt);
									});

								}

									// Runs right after the create or update is sent, without
									// waiting for its reply; a failed save puts the old names back.
									if (UIMgr.GetPanel("Resources/UI/W_SetName") != null)
									{
										UserInfo playerInfo =DataInst<UserInfo>.Inst;

										 // Setting lastName here makes later rejections revert to
										 // this new name.
										 NamenInputField.text=lastName=s;
										 playerInfo.UserName=s;

										ErrorText.gameObject.SetActive(false);

							
									}
									//更新名字
									if (UIMgr.GetPanel("Resources/UI/W_CarShop") != null)
									{
										
										UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().NameText.text =s;
										
									}
									return ;
								
							}
						});


					}


				}

			}));


			// The car shop is swapped back in only if it exists; the tutorial check below runs
			// either way.
			CancelButton.onClick.AddListener(() =>
				{
					GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);

					if (UIMgr.GetPanel("Resources/UI/W_CarShop") != null)
					{
						UIMgr.ClosePanel("Resources/UI/W_SetName");   //点击  隐藏 窗体
						UIMgr.OpenPanel("Resources/UI/W_CarShop",UILevel.Common);  

					}

				// Any value other than 3 opens the study guide at guide level.
				if (DataInst<UserInfo>.Inst.isStudyCompelet !=3){
						UIMgr.OpenPanel("Resources/UI/W_Study",UILevel.Guide);  
				}
				});

			OKButton.onClick.AddListener(() =>
				{
					GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);
					// Checks only that the field is non-empty; it does not wait for any save
					// started by the edit.
					if(NamenInputField.text != ""){
						
						UIMgr.ClosePanel("Resources/UI/W_SetName");   //点击  隐藏 窗体
						UIMgr.OpenPanel("Resources/UI/W_CarShop",UILevel.Common);
								if (DataInst<UserInfo>.Inst.isStudyCompelet !=3){
									UIMgr.OpenPanel("Resources/UI/W_Study",UILevel.Guide);  
								}
					}else{
						ErrorText.gameObject.SetActive(true);
						ErrorText.text ="名字不能空";
					}

				});
		}

		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}


		protected override void RegisterUIEvent()
		{
		}

		protected override void OnShow()
		{
			base.OnShow();

			// 窗体显示时 首先 执行的
		}

		protected override void OnHide()
		{
			base.OnHide();
		}

		protected override void OnClose()
		{
			base.OnClose();
			// 窗体关闭时 最后 执行

		}


		private void ShowLog(string content)
		{
			Debug.Log("[ "+W_SetName.NAME+":]" + content);
		}

		/// <summary>
		/// Nulls each serialized reference assigned in the inspector.
		/// </summary>
		protected override void ClearUIComponents()
		{
			NamenInputField = null;
			NameText = null;
			ErrorText = null;
			CancelButton = null;
			OKButton = null;
		}
	}
}
