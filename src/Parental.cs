/*
 * Runs a number-entry check. Start labels each text with a random number word, and each button
 * press copies that button's numeric label into the next input slot. Once every slot is filled,
 * checkMatch compares slot i with the number spelled by word i. A full match sets match, closes
 * this popup and opens the next one; otherwise the slots are cleared for another try.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ricimi;
using Random=UnityEngine.Random;
using System.Collections;

public class Parental : MonoBehaviour {
	public Button btnClose;
	public Button[] listBtn;
	public Text[] listInput;
	public Text[] listText;
	public GameObject openDialog;

	private bool match;
	private int currentOrder;

	private ArrayList listNumberInText = new ArrayList() {"One","Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine"};

	public bool isMatch(){
		return match;
	}

	// Use this for initialization
	void Start () {
		match =false;
		currentOrder =0;
		for (int i = 0; i < listText.Length; i++) {
			// Range with int arguments excludes 9, so j runs from 1 to 8 and the words run from
			// Two to Nine.
			int j = UnityEngine.Random.Range(1,9); 
			listText[i].text = listNumberInText[j].ToString();
		}
		foreach (Button btn in listBtn){
			btn.onClick.AddListener(() =>{
				btnClick(btn);
			});	
		}

	}

	private void btnClick(Button button){
		Text text = button.GetComponentInChildren<Text>();
		if(text != null){
			int value = Convert.ToInt32(text.text);
			if(currentOrder < listInput.Length){
				listInput[currentOrder].text = value.ToString();
				currentOrder+=1;
				if(currentOrder==listInput.Length){
					checkMatch();
				}
			}
		}

	}

	public void hide(){
		GetComponent<Popup> ().Close ();
	}

	private void resetData(){
		currentOrder =0;
		for (int i = 0; i < listText.Length; i++) {
			listInput[i].text = string.Empty;
		}
	}

	public void checkMatch(){
		int size = listText.Length;
		int totalTrue=0;
		for (int i = 0; i < size; i++) {
			Debug.Log(listNumberInText[i] +" : " + listText[i].text);
			// For the word Four, IndexOf gives 3, so number is 4 and an input of 4 counts.
			int number = listNumberInText.IndexOf(listText[i].text)+1;
			if(listInput[i].text == number.ToString()){
				totalTrue+=1;
			}
		}
		if(totalTrue == size){
			match = true;
			hide();
			GetComponent<PopupOpener>().OpenPopup();
		}else{
			resetData();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
