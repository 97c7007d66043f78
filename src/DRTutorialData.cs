/*
 * Holds an inspector-edited list of tutorial steps for one tutorial segment. Each
 * TutorialConversationData step carries a delay, an icon, a window height, pause flags, text,
 * arrow, frame and button highlights, and events to fire. UpdateConversationText fills a step's
 * text from localization using the current scene, the tutorial progress and the step number. Awake
 * copies the step list once into BackupConversationDataList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DRData;

public class DRTutorialData : MonoBehaviour
{

    // データクラス
    [Serializable]
    public class TutorialConversationData
    {
        public float Delaytime;
		public IconTypeID Icon;
        public float PosY;

        /// <summary>
        /// These flags choose which parts of the game a step pauses: all time, player or enemy
        /// units and shots, items, or others.
        /// </summary>
        public bool StopAllTime;
        public bool StopPlayerUnit;
        public bool StopEnemyUnit;
        public bool StopPlayerShot;
        public bool StopEnemyShot;
        public bool StopItem;
        public bool StopOther;

        public bool HideConversation;
        public string ConversationText = string.Empty;

        public bool UseCalcScreenPos;
        public Camera CalcCamera;

        public bool UseFocusArrow;
        public Vector3 FocusArrowPos = new Vector3(0f, 10f, 0f);
        public Vector3 FocusArrowLocalOffset = new Vector3(0,10,0);
        public float FocusArrowRot;
        public bool UseInputMask = true;
        public bool bArrowWorldPos;

        public bool UseDarkFade = true;

        public bool UseFocusFrame;
        public Vector3 FocusFramePos = new Vector3(0f, 10f, 0f);
        public Vector3 FocusFrameSize = new Vector3(32f, 32f, 0f);
        public bool bArrowWorldPosFrame;

        public bool UseRightSlideArrow;
        public Vector3 SlideRightArrowPos = new Vector3(0f, 10f, 0f);
        public float SlideRightArrowStretchLen;
        public bool UseNextButton = true;

        public bool UseLeftSlideArrow;
        public Vector3 SlideLeftArrowPos = new Vector3(0f, 10f, 0f);
        public float SlideLeftArrowStretchLen;

        public bool UseFocusButton;
		public GameObject FocusButtonObj;


        public List<GameObject> DecoObjList = new List<GameObject>();


		public List<TutorialEventFunction> CallEvents = new List<TutorialEventFunction>();

        public bool bNeedInterimSave;

        /// <summary>
        /// DataNum forms the last part of the localization key built by UpdateConversationText.
        /// </summary>
        public int DataNum;

		public void UpdateConversationText()
		{
			// Without the misc manager the method does nothing, so the step keeps its current
			// text.
			if (DRDataManager.Instance.MiscManager != null) {
				DRDataTutorial TutorialData = DRDataManager.Instance.MiscManager.Tutorial;
				StringBuilder SB = new StringBuilder ();
				SB.Append (DRTemporaryGameData.DRSceneNameHistory.NowSceneName);

				// The key is the scene name, the progress as a number, an underscore and DataNum;
				// for example, scene "Title" at progress 2 with DataNum 5 gives "Title2_5".
				SB.Append ((int)TutorialData.TutorialProgress);
				SB.Append ("_");
				SB.Append (DataNum.ToString ());

				if (Localization.Exists (SB.ToString ())) {
					ConversationText = Localization.Get (SB.ToString ());

				} else {
					// A missing key gives empty text, and the conversation window reacts to empty
					// staged text by sliding out.
					ConversationText = string.Empty;

				}
			}

		}
    }


    public TutorialConversationData ConversationData;

    public List<TutorialConversationData> ConversationDataList = new List<TutorialConversationData>();

    public List<TutorialConversationData> BackupConversationDataList { get; protected set; }

    #region Enum

    public enum PosTypeID
    {
        Top = 0,
        Middle = 1,
        Bottom = 2,
    }

    public enum IconTypeID
    {
        Normal = 0,
        Joy = 1,
        Angry = 2,
        Sad = 3,
        Fun = 4,
    }

    [Serializable]
    public class TutorialEventFunction
    {
        public EventType Timing;
        public string FunctionName;
        public GameObject EventListener;
    }

    public enum EventType
    {
        Start,
        PushButton,
        End,
        LateStart,
    };

    #endregion

    public Dictionary<object, bool> EditorListItemStates = new Dictionary<object, bool>();


    void Awake()
    {
        // Once the backup is filled, later Awake calls keep it, so it stays the first snapshot
        // taken.
        if (BackupConversationDataList != null)
        {
            return;
        }

        BackupConversationDataList = new List<TutorialConversationData>();
        // The backup is a new list, but it holds the same step objects; edits to a step show in
        // both lists, while adding or removing steps in ConversationDataList does not change it.
        for (int i = 0; i < ConversationDataList.Count; i++)
        {
            TutorialConversationData data = ConversationDataList[i];
            BackupConversationDataList.Add(data);
        }
    }

    public List<TutorialConversationData> GetBackupConversationData()
    {
        return BackupConversationDataList;
    }

}
