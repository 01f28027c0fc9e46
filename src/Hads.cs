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
	private int maxAds = 5, dItems;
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
		StartCoroutine(gx());
		// Fallback: moves on after 3 seconds unless gx has finished loading by then.
		Invoke("NextSceneIfSomeProblem", 3);
	}
	
	IEnumerator gx()
	{
		WWW xx = new WWW(ux);
		yield return xx;
		
		if (!string.IsNullOrEmpty(xx.error))
		{
			if (nextSceneName != string.Empty)
				Invoke("NextScene", 0);
		}
		else
		{
			urlText = xx.text;
			
			if (urlText == string.Empty)
				Invoke("NextScene", 0);
			else
			{
				// The downloaded text holds one row per line with comma-separated fields; field 0
				// groups rows, and one group is picked at random from the rows' keys.
				List<string> query1 = new List<string>(urlText.Split(new char[]{"\n"[0]}, System.StringSplitOptions.RemoveEmptyEntries));
				int rndIdx = Random.Range(0, query1.Count);
				var rnd = query1[rndIdx].Split(new char[]{","[0]})[0];
				List<string> query = new List<string>();
				for (int i = 0; i < query1.Count; i++)
				{
					// Trailing carriage returns are stripped so that field values from CRLF text
					// compare and parse as written.
					if (rnd == query1[i].Split(new char[]{","[0]})[0])
						query.Add(query1[i].Replace("\r", string.Empty));
				}
				
				// The first row of the chosen group carries the flags: any text in field 2 hides
				// the radio buttons, any text in field 1 shuffles the rows.
				if (query[0].Split(new char[]{","[0]})[2] != string.Empty)
					showRadioButtons = false;
				
				var randomActive = false;
				
				if (query[0].Split(new char[]{","[0]})[1] != string.Empty)
				{
					randomActive = true;
				}
				// Rows whose field 3 matches this app's identifier, ignoring case, are dropped; j
				// is stepped back so the row that slides into the freed slot is still checked.
				if (bundleIdentifierLastStr != string.Empty)
				{
					for (int j = 0; j < query.Count; j++)
					{
						if (query[j].Split(new char[]{","[0]})[3].ToLower() == bundleIdentifierLastStr.ToLower())
						{
							query.RemoveAt(j);
							j--;
						}
					}
				}
				
				if (query.Count == 0)
				{
					Invoke("NextScene", 0);
				}
				else
				{
					if (randomActive)
					{
						// Each slot swaps with a random slot at or after it, so every ordering is
						// equally likely.
						for (int r = 0; r < query.Count; r++)
						{
							string temp = query[r];
							int randomIndex = Random.Range(r, query.Count);
							query[r] = query[randomIndex];
							query[randomIndex] = temp;
						}
					}
					
					// Empty or absent fields keep the value already in the inspector arrays, so
					// those arrays must hold at least maxAds entries.
					for (int i = 0; i < query.Count; i++)
					{
						string[] typ = query[i].Trim().Split(new char[]{","[0]});
						
						int dTyp = typ.Length;
						
						if (dTyp>4 && typ[4]!=string.Empty)
							aImgURLPath[i] = typ[4];
						if (dTyp>5 && typ[5]!=string.Empty)
							imgNms[i] = typ[5];
						if (dTyp>6 && typ[6]!=string.Empty)
							uLinks[i] = typ[6];
						if (dTyp>7 && typ[7]!=string.Empty)
							pbSetActive[i] = typ[7];
						if (dTyp>8 && typ[8]!=string.Empty)
							rgbCols[i] = typ[8];
						if (dTyp>9 && typ[9]!=string.Empty)
							pbTextSetActive[i] = typ[9];
						if (dTyp>10 && typ[10]!=string.Empty)
							pbTexts[i] = typ[10];
						if (dTyp>11 && typ[11]!=string.Empty)
							pbTextColor[i] = typ[11];
						if (dTyp>12 && typ[12]!=string.Empty)
							pbTextAnim[i] = typ[12];
						if (dTyp>13 && typ[13]!=string.Empty)
							pbOutline[i] = typ[13];
						// Field 14 must be an integer or int.Parse throws and the coroutine stops
						// before the UI is shown.
						if (dTyp>14 && typ[14]!=string.Empty)
							pbPadding[i] = int.Parse(typ[14]);
						
						// At most maxAds rows are copied, which is the same count dItems is set to
						// below.
						if (i + 1 >= maxAds)
							break;
					}
					
					if (query.Count>maxAds)
						dItems = maxAds;
					else
						dItems = query.Count;
					
					// Images load one after another; a failed load leaves the inspector texture in
					// that slot.
					for (int i = 0; i < dItems; i++)
					{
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
							WWW www = new WWW(imgPath + string.Empty + imgNms[i]);
							yield return www;
							
							if (string.IsNullOrEmpty(www.error))
							{
								texs[i] = www.texture;
							}
						}
					}
					
					// Cleared only after every image has loaded; if loading takes past the 3
					// second timer, the scene moves on anyway.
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
		// Wraps from the first item to the last.
		if (actualItemIdx <= 0)
		{
			actualItemIdx = dItems - 1;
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
		// Stepping past the last item wraps back to 0.
		if (actualItemIdx < dItems)
		{
			actualItemIdx++;
		}
		if (actualItemIdx >= dItems)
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
			for (int i = 0; i < dItems; i++)
			{
				radioButtons[i].GetComponent<Image>().sprite = radioBtnUnchecked;
			}
			radioButtons[actualItemIdx].GetComponent<Image>().sprite = radioBtnChecked;
		}
	}
	
	void UpdatePlayButton()
	{
		// Any text in these per-item flag fields turns the feature off; an empty string leaves it
		// on.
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
			// Overwrites the alpha set just above with the opaque colour from rgbCols.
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
		
		if (dItems > 1)
		{
			if (showRadioButtons == true)
			{
				radioButtonParentObj.SetActive(true);
				
				for (int i = 0; i < dItems; i++)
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
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape))
		{ 
			Application.Quit(); 
			return; 
		}
	}
	
	void OnGUI()
	{
		// In portrait the quad is stretched to the camera's visible width: orthographic size 5 on
		// 1080x1920 gives a height of 10 and a width of 5.625.
		if(Screen.width <= Screen.height)
		{
			var camY = Camera.main.orthographicSize * 2f;
			var camX = camY * Screen.width / Screen.height;
			
			qTex.transform.localScale = new Vector3(camX, 
													qTex.transform.localScale.y, qTex.transform.localScale.z);
		}
	}
	
	private void HideObjects()
	{
		qTex.SetActive(false);
		canvasObj.SetActive(false);
		canvasWorldObj.SetActive(false);
	}
}
