/*
 * Draws a start-up menu with build and device information and one button per configured scene, on
 * a 640 by 960 canvas scaled to fit the screen. Clicking a button stores its index in scnNum,
 * which hides the buttons. The next Update loads that scene additively and destroys this
 * component, so the load happens once. Start needs a SysDebug component on the same object,
 * because it takes the GUI skin from there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/********************************************************
 *   テストメニューシステムクラス
 *********************************************************/
public class SysTestMenu : MonoBehaviour
{
    [SerializeField] private Texture2D BgTexture;
    private readonly Rect SCREEN_RECT = new Rect(0, 0, 640, 960);
    [SerializeField] private string ProjectName;
    /// <summary>
    /// Each entry is "scene,label": the text before the first comma is the scene to load and the
    /// text after it is the button caption, so every non-null entry needs a comma.
    /// </summary>
    [SerializeField] private string[] SceneName;
    private GUISkin skin;
    private Rect[] btnRect;
    /// <summary>
    /// Stays -1 until a button is clicked.
    /// </summary>
    private int scnNum = -1;
    private string[] displayBtnText;

    private void Start()
    {
        skin = GetComponent<SysDebug>().Skin;
        btnRect = new Rect[SceneName.Length];
        displayBtnText = SetupDisplayButtonText();

        // ボタンの作成
        Rect rect = SCREEN_RECT;
        // Buttons start below the info lines: with four lines the first sits at y 170, is 448 wide
        // and 96 high, and each next button is 104 lower.
        Rect tmpRect = new Rect(rect.x + 80, rect.y + 50 + 30 * displayBtnText.Length, rect.width * 0.7f, rect.height / 10);
        for (int i = 0, imax = SceneName.Length; i < imax; ++i)
        {
            btnRect[i] = tmpRect;
            tmpRect.y += tmpRect.height + 8;
        }
    }

    private void Update()
    {
		if (scnNum >= 0) {
			Application.LoadLevelAdditive (SceneName [scnNum].Split (',')[0]);
			Destroy (this);
		}
    }

    private void OnGUI()
    {
        GUI.matrix = GetScreenMatrix(640, 960);

        // 背景画像
        if (BgTexture != null)
        {
            GUI.DrawTexture(SCREEN_RECT, BgTexture);
        }

        GUI.color = new Color(0.5f, 1.0f, 1.0f, 1);
        GUI.skin = skin;

        // 表示用ボタンテキスト
        for (int i = 0, imax = displayBtnText.Length; i < imax; ++i)
        {
            GUI.Label(new Rect(20, 40 + 30 * i, 480, 40), displayBtnText[i]);
        }

        // 画面サイズ
        GUI.Label(new Rect(20, 920, 480, 40), "Width : " + Screen.width + "px / Height : " + Screen.height + "px");

        if (scnNum < 0)
        {
            GUI.color = new Color(1.0f, 1.0f, 1.0f, 1);
            GUI.skin = skin;

            // ボタンの表示
            for (int i = 0, imax = SceneName.Length; i < imax; ++i)
            {
                // A null entry gets no button but keeps its slot in btnRect.
                if (SceneName[i] != null)
                {
                    if (GUI.Button(btnRect[i], SceneName[i].Split(',')[1]))
                    {
                        scnNum = i;
                    }
                }
            }
        }
    }

    private Matrix4x4 GetScreenMatrix(float w, float h)
    {
        float scale = 1;
        float posX = 0;
        float posY = 0;
        // Fits the canvas inside the screen, keeping its aspect ratio, and centres it. On a 1080
        // by 1920 screen the width is the limit, so the scale is 1.6875 and the canvas moves down
        // 150 pixels.
        if ((w / Screen.width) > (h / Screen.height))
        {
            scale = (float)Screen.width / w;
            posY = (Screen.height - h * scale) * 0.5f;
        }
        else
        {
            scale = (float)Screen.height / h;
            posX = (Screen.width - w * scale) * 0.5f;
        }

        return Matrix4x4.TRS(new Vector3(posX, posY), Quaternion.identity, new Vector3(scale, scale, 1));
    }

    private string[] SetupDisplayButtonText()
    {
        // buildningDateTime
        DateTime dt = SysAssembly.BuildDateTime;
        string buildDateTime = string.Format("Build: {0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute);
		string deviceID = UniqueIdentifier.GetUniqueIdentifier();

		List<string> strArray = new List<string>();
		strArray.Add("Project : " + ProjectName);
		strArray.Add(SysGame.Config.GAME_NAME + " / Ver. " + SysGame.Config.VERSION);
		strArray.Add(buildDateTime);
        // A null or empty identifier is shown as NULL.
        strArray.Add("DeviceID : " + (string.IsNullOrEmpty(deviceID) ? "NULL" : deviceID));

        return strArray.ToArray();
    }

}
