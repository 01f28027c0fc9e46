/*
 * Downloads a comma-separated list from ux and picks the group of a random row, keyed by field 0.
 * It drops rows whose field 3 equals bundleIdentifierLastStr, shuffles if asked, and fills
 * parallel per-item arrays for up to maxAds items. It then downloads each item's texture and shows
 * the first item with its buttons. The left and right buttons cycle actualItemIdx through those
 * arrays. Close, open-URL, load failure or the timed fallback all end in NextScene, which hides
 * the UI and loads nextSceneName.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class Hads : MonoBehaviour
{
	public string nextSceneName;
	public string bundleIdentifierLastStr;
	public int actualItemIdx;
	public string ux;
	public string imgPath;
	private string urlText;
	private int maxAds = 5, itemCount;
	private bool showRadioButtons = true, nextSceneIfProblem = true;
	
	public Texture2D[] texs;
	public GameObject[] radioButtons;
	public string[] imgNms, rgbCols, aImgURLPath, uLinks, pbSetActive, pbTextSetActive, pbTextAnim, pbTexts;
	public int[] pbPadding;
	public string[] pbOutline, pbTextColor;
	
	public GameObject qTex, radioButtonParentObj;
	public Sprite radioBtnChecked, radioBtnUnchecked;
	public GameObject buttonLeftObj, buttonRightObj, buttonPlayObj, buttonPlayTextObj;
	public Text buttonPlayText;
	public GameObject buttonCloseObj;
	public GameObject canvasObj, canvasWorldObj;
	
	void Start()
	{
		StartCoroutine(LoadPromoList());
		// Fallback: moves on after 3 seconds unless LoadPromoList has finished loading by then.
		Invoke("NextSceneIfSomeProblem", 3);
	}
	
	IEnumerator LoadPromoList()
	{
		WWW listWww = new WWW(ux);
		// Yielding the WWW suspends the coroutine until the download completes or fails.
		yield return listWww;
		
		if (!string.IsNullOrEmpty(listWww.error))
		{
			// With an empty nextSceneName nothing is invoked here, and only the 3-second fallback
			// can hide the objects.
			if (nextSceneName != string.Empty)
				Invoke("NextScene", 0);
		}
		else
		{
			urlText = listWww.text;
			
			if (urlText == string.Empty)
				Invoke("NextScene", 0);
			else
			{
				// RemoveEmptyEntries drops blank lines; a trailing carriage return stays until the
				// group rows strip it.
				List<string> rows = new List<string>(urlText.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries));
				// Random.Range with int bounds excludes the upper one, so any row index can be
				// chosen.
				int rndIdx = Random.Range(0, rows.Count);
				var groupKey = rows[rndIdx].Split(',')[0];
				List<string> groupRows = new List<string>();
				for (int i = 0; i < rows.Count; i++)
				{
					if (groupKey == rows[i].Split(',')[0])
						groupRows.Add(rows[i].Replace("\r", string.Empty));
				}
				
				// Fields 1 and 2 are read only from the group's first row in file order and apply
				// to the whole group: non-empty means shuffle or hide radio buttons.
				if (groupRows[0].Split(',')[2] != string.Empty)
					showRadioButtons = false;
				
				var randomActive = false;
				
				if (groupRows[0].Split(',')[1] != string.Empty)
				{
					randomActive = true;
				}
				if (bundleIdentifierLastStr != string.Empty)
				{
					for (int j = 0; j < groupRows.Count; j++)
					{
						if (groupRows[j].Split(',')[3].ToLower() == bundleIdentifierLastStr.ToLower())
						{
							groupRows.RemoveAt(j);
							// Stepping back re-checks index j, which now holds the row that moved
							// up after the removal.
							j--;
						}
					}
				}
				
				if (groupRows.Count == 0)
				{
					Invoke("NextScene", 0);
				}
				else
				{
					if (randomActive)
					{
						// Swaps each position with a random one at or after it, so every order is
						// equally likely.
						for (int r = 0; r < groupRows.Count; r++)
						{
							string temp = groupRows[r];
							int randomIndex = Random.Range(r, groupRows.Count);
							groupRows[r] = groupRows[randomIndex];
							groupRows[randomIndex] = temp;
						}
					}
					
					for (int i = 0; i < groupRows.Count; i++)
					{
						// An absent or empty field leaves the array's existing entry in place, so
						// every per-item array needs at least maxAds entries.
						string[] fields = groupRows[i].Trim().Split(',');
						
						int fieldCount = fields.Length;
						
						if (fieldCount>4 && fields[4]!=string.Empty)
							aImgURLPath[i] = fields[4];
						if (fieldCount>5 && fields[5]!=string.Empty)
							imgNms[i] = fields[5];
						if (fieldCount>6 && fields[6]!=string.Empty)
							uLinks[i] = fields[6];
						if (fieldCount>7 && fields[7]!=string.Empty)
							pbSetActive[i] = fields[7];
						if (fieldCount>8 && fields[8]!=string.Empty)
							rgbCols[i] = fields[8];
						if (fieldCount>9 && fields[9]!=string.Empty)
							pbTextSetActive[i] = fields[9];
						if (fieldCount>10 && fields[10]!=string.Empty)
							pbTexts[i] = fields[10];
						if (fieldCount>11 && fields[11]!=string.Empty)
							pbTextColor[i] = fields[11];
						if (fieldCount>12 && fields[12]!=string.Empty)
							pbTextAnim[i] = fields[12];
						if (fieldCount>13 && fields[13]!=string.Empty)
							pbOutline[i] = fields[13];
						if (fieldCount>14 && fields[14]!=string.Empty)
							pbPadding[i] = int.Parse(fields[14]);
						
						// At most maxAds rows are copied, which is the same count itemCount is set
						// to below.
						if (i + 1 >= maxAds)
							break;
					}
					
					// itemCount is the smaller of the row count and maxAds: 7 rows give 5, 3 rows
					// give 3.
					if (groupRows.Count>maxAds)
						itemCount = maxAds;
					else
						itemCount = groupRows.Count;
					
					for (int i = 0; i < itemCount; i++)
					{
						// A non-empty URL in field 4 wins over imgPath plus the image name. A
						// failed download leaves texs[i] unchanged.
						if (aImgURLPath[i] != string.Empty)
						{
							WWW www = new WWW(aImgURLPath[i]);
							yield return www;
							
							if (string.IsNullOrEmpty(www.error))
							{
								texs[i] = www.texture;
							}
						}
						else
						{
							WWW www = new WWW(imgPath + imgNms[i]);
							yield return www;
							
							if (string.IsNullOrEmpty(www.error))
							{
								texs[i] = www.texture;
							}
						}
					}
					
					// Cleared only after every download, so a slow download still lets the
					// fallback move on.
					nextSceneIfProblem = false;
					
					UIFirstUpdate();
				}
			}
		}
		
		yield return null;
	}
	
	void NextScene()
	{
		HideObjects();
		
		if (nextSceneName != string.Empty)
		{
			SceneManager.LoadScene(nextSceneName);
		}
	}
	
	void NextSceneIfSomeProblem()
	{
		if (nextSceneIfProblem)
		{
			Invoke("NextScene", 0);
		}
	}
	
	public void ButtonLeft()
	{
		// Wraps below zero: with 3 items, index 0 goes to 2.
		if (actualItemIdx <= 0)
		{
			actualItemIdx = itemCount - 1;
		}
		else if (actualItemIdx > 0)
		{
			actualItemIdx--;
		}
		
		qTex.GetComponent<Renderer>().material.mainTexture = texs[actualItemIdx];
		
		UpdatePlayButton();
		UpdateRadioButtons();
	}
	
	public void ButtonRight()
	{
		// Steps then wraps: with 3 items, index 2 becomes 3 and then 0.
		if (actualItemIdx < itemCount)
		{
			actualItemIdx++;
		}
		if (actualItemIdx >= itemCount)
		{
			actualItemIdx = 0;
		}
		
		qTex.GetComponent<Renderer>().material.mainTexture = texs[actualItemIdx];
		
		UpdatePlayButton();
		UpdateRadioButtons();
	}
	
	void UpdateRadioButtons()
	{
		if (showRadioButtons == true)
		{
			// Every visible button is unchecked first, so only the current index ends up checked.
			for (int i = 0; i < itemCount; i++)
			{
				radioButtons[i].GetComponent<Image>().sprite = radioBtnUnchecked;
			}
			radioButtons[actualItemIdx].GetComponent<Image>().sprite = radioBtnChecked;
		}
	}
	
	void UpdatePlayButton()
	{
		// Non-empty flag fields mean hide or disable: field 7 makes the button transparent, field
		// 9 hides its text, field 12 stops the pulse, field 13 removes the outline.
		if (pbSetActive[actualItemIdx] != string.Empty)
		{
			var tempColor = buttonPlayObj.GetComponent<Image>().color;
			tempColor.a = 0f;
			buttonPlayObj.GetComponent<Image>().color = tempColor;
		}
		else
		{
			var tempColor = buttonPlayObj.GetComponent<Image>().color;
			tempColor.a = 1f;
			buttonPlayObj.GetComponent<Image>().color = tempColor;
			// HexToColor returns full opacity, so the colour replaces the alpha just set.
			buttonPlayObj.GetComponent<Image>().color = HexToColor(rgbCols[actualItemIdx]);
		}
		
		if (pbTextSetActive[actualItemIdx] != string.Empty)
		{
			buttonPlayTextObj.SetActive(false);
		}
		else
		{
			buttonPlayTextObj.SetActive(true);
			
			buttonPlayText.text = pbTexts[actualItemIdx];
			
			// The same padding goes to both sides, keeping the text centred.
			buttonPlayObj.GetComponent<HorizontalLayoutGroup>().padding.left = pbPadding[actualItemIdx];
			buttonPlayObj.GetComponent<HorizontalLayoutGroup>().padding.right = pbPadding[actualItemIdx];
			
			if (pbOutline[actualItemIdx] != string.Empty)
			{
				buttonPlayText.GetComponent<Outline>().enabled = false;
			}
			else
			{
				buttonPlayText.GetComponent<Outline>().enabled = true;
			}
			
			buttonPlayText.color = HexToColor(pbTextColor[actualItemIdx]);
		}
		
		if (pbTextAnim[actualItemIdx] != string.Empty)
		{
			buttonPlayObj.GetComponent<HadsBtnEffect>().enabled = false;
		}
		else
		{
			buttonPlayObj.GetComponent<HadsBtnEffect>().enabled = true;
		}
	}
	
	void UIFirstUpdate()
	{
		qTex.GetComponent<Renderer>().material.mainTexture = texs[0];
		
		UpdatePlayButton();
		
		buttonPlayObj.SetActive(true);
		
		buttonCloseObj.SetActive(true);
		
		// Arrows and radio buttons appear only when there is more than one item to cycle through.
		if (itemCount > 1)
		{
			if (showRadioButtons == true)
			{
				radioButtonParentObj.SetActive(true);
				
				for (int i = 0; i < itemCount; i++)
				{
					radioButtons[i].SetActive(true);
				}
			}
			
			buttonLeftObj.SetActive(true);
			buttonRightObj.SetActive(true);
		}
	}
	
	//Converting HexadecimalString to RGBColor
	private Color HexToColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, 255);
	}
	
	public void ButtonClose()
	{
		Invoke("NextScene", 0);
	}
	
	public void ButtonOpenURL()
	{
		Application.OpenURL(uLinks[actualItemIdx]);
		
		Invoke("NextScene", 0);
	}
	
	void Update()
	{
		// Escape is the Android back key here; it quits the app.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape))
		{ 
			Application.Quit(); 
			return; 
		}
	}
	
	void OnGUI()
	{
		if(Screen.width <= Screen.height)
		{
			// In portrait or square screens the quad's x scale is set to the camera's visible
			// width: orthographicSize 5 at 1080x1920 gives 10 × 1080 / 1920 = 5.625.
			var camY = Camera.main.orthographicSize * 2f;
			var camX = camY * Screen.width / Screen.height;
			
			qTex.transform.localScale = new Vector3(camX, 
													qTex.transform.localScale.y, qTex.transform.localScale.z);
		}
	}
	
	private void HideObjects()
	{
		// Called before loading the scene, so the ad UI vanishes even when no scene name is set.
		qTex.SetActive(false);
		canvasObj.SetActive(false);
		canvasWorldObj.SetActive(false);
	}
}
