/*
 * Moves game state between globalVariables and PlayerPrefs, and action decides in Start which way
 * it goes. loadGame overwrites a global only when its key exists, so defaults survive a first run.
 * saveGame clears every key, writes all settings, medals, records, quest flags and ghost
 * recordings, and then calls Save. saveVideoRewards writes only the three reward values and leaves
 * other keys untouched. Booleans are stored as the ints 1 and 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class loadSaveGame : MonoBehaviour {

	/// <summary>
	/// Set in the inspector; Start runs only the matching routine, and only once, when this object
	/// starts.
	/// </summary>
	public ActionEnum action;
	public enum ActionEnum
	{

		load,
		save,

	}
	// Use this for initialization
	void Start () {
	
		if(action==ActionEnum.load){

			loadGame();
		
		}
		if(action==ActionEnum.save){

			saveGame();


		}

	}
	void loadGame()
	{

		if (PlayerPrefs.HasKey ("button_A_selected")) {
			globalVariables.button_A_selected=PlayerPrefs.GetInt("button_A_selected");
		}
		if (PlayerPrefs.HasKey ("button_B_selected")) {
			globalVariables.button_B_selected=PlayerPrefs.GetInt("button_B_selected");
		}
		if (PlayerPrefs.HasKey ("button_C_selected")) {
			globalVariables.button_C_selected=PlayerPrefs.GetInt("button_C_selected");
		}
		if (PlayerPrefs.HasKey ("button_Camera_selected")) {
			globalVariables.button_Camera_selected=PlayerPrefs.GetInt("button_Camera_selected");
		}
		if (PlayerPrefs.HasKey ("button_Pause_selected")) {
			globalVariables.button_Pause_selected=PlayerPrefs.GetInt("button_Pause_selected");
		}
		if (PlayerPrefs.HasKey ("controlMode")) {
			globalVariables.controlMode=PlayerPrefs.GetInt("controlMode");
		}
		// Any stored value other than 1 loads as false.
		if (PlayerPrefs.HasKey ("musicActive")) {
			if(PlayerPrefs.GetInt("musicActive")==1)
			{
			globalVariables.musicActive=true;
			}else
			{
			globalVariables.musicActive=false;		
			}

		}
		if (PlayerPrefs.HasKey ("shadowsActive")) {
			if(PlayerPrefs.GetInt("shadowsActive")==1)
			{
				globalVariables.shadowsActive=true;
			}else
			{
				globalVariables.shadowsActive=false;		
			}
			
		}
		if (PlayerPrefs.HasKey ("carSelected")) {
			globalVariables.carSelected=PlayerPrefs.GetInt("carSelected");
		}
		if (PlayerPrefs.HasKey ("cameraModeSelected")) {
			globalVariables.cameraModeSelected=PlayerPrefs.GetInt("cameraModeSelected");
		}
		if (PlayerPrefs.HasKey ("nitro")) {
			globalVariables.nitro=PlayerPrefs.GetFloat("nitro");
		}
		if (PlayerPrefs.HasKey ("videos4Cars")) {
			globalVariables.videosForCars=PlayerPrefs.GetInt("videos4Cars");
			
		}
		if (PlayerPrefs.HasKey ("videos4Challenges")) {
			globalVariables.videosForChallenges=PlayerPrefs.GetInt("videos4Challenges");
			
		}
		// Medals use 3 modes by 8 cups by 4 tracks, which makes 96 keys; for example,
		// medals[1,2,3] is stored under "medal_mode1_cup2_track3".
		for (int i=0;i<3;i++) {

			for(int j=0;j<8;j++)
			{
				for(int x=0;x<4;x++)
				{

					if (PlayerPrefs.HasKey ("medal_mode"+i+"_cup"+j+"_track"+x)) {
						globalVariables.medals[i,j,x]=PlayerPrefs.GetInt("medal_mode"+i+"_cup"+j+"_track"+x);
					}

				
				}

			}


		}
		for (int i=0;i<16;i++) {

			if (PlayerPrefs.HasKey ("records"+i)) {

				globalVariables.records[i]= PlayerPrefs.GetInt("records"+i);
			}



		}
		for (int i=0;i<32;i++) {
			
			if (PlayerPrefs.HasKey ("timeAttackRecords"+i)) {
				
				globalVariables.timeAttackRecords[i]= PlayerPrefs.GetInt("timeAttackRecords"+i);
			}
			
			
			
		}
		for (int i=0;i<32;i++) {
			if (PlayerPrefs.HasKey ("questCompleted"+i)) {
				globalVariables.questCompleted[i]=PlayerPrefs.GetInt("questCompleted"+i);
				
			}
		}
		
		// For each cup and track, z counts up from 0 while the X key exists, so the list holds
		// only the consecutive indices before the first gap. A slot with nothing saved becomes an
		// empty list, never null.
		for (int i=0;i<8;i++) {
			
			for (int j=0;j<4;j++)
			{
				List<Vector3> ghostCoords = new List<Vector3> ();
				
				
				
				for (int z=0;PlayerPrefs.HasKey ("ghPosX_cup"+i+"_track"+j+"_index"+z);z++) {
					
					Vector3 newCoord=new Vector3(PlayerPrefs.GetFloat("ghPosX_cup"+i+"_track"+j+"_index"+z),PlayerPrefs.GetFloat("ghPosY_cup"+i+"_track"+j+"_index"+z),PlayerPrefs.GetFloat("ghPosZ_cup"+i+"_track"+j+"_index"+z));
					
					ghostCoords.Add (newCoord);
					
				}
				globalVariables.ghostPos[i,j]=ghostCoords;
			}
			
			
		}
		// Rotations use their own key loop, so a slot's rotation list can differ in length from
		// its position list.
		for (int i=0;i<8;i++) {
			
			for (int j=0;j<4;j++)
			{
				List<Vector3> ghostCoords = new List<Vector3> ();
				
				
				
				for (int z=0;PlayerPrefs.HasKey ("ghRotX_cup"+i+"_track"+j+"_index"+z);z++) {
					
					Vector3 newCoord=new Vector3(PlayerPrefs.GetFloat("ghRotX_cup"+i+"_track"+j+"_index"+z),PlayerPrefs.GetFloat("ghRotY_cup"+i+"_track"+j+"_index"+z),PlayerPrefs.GetFloat("ghRotZ_cup"+i+"_track"+j+"_index"+z));
					
					ghostCoords.Add (newCoord);
					
				}
				globalVariables.ghostRot[i,j]=ghostCoords;
			}
			
			
		}
		if (PlayerPrefs.HasKey ("musicPath")) {
			globalVariables.musicPath=PlayerPrefs.GetString("musicPath");
			
		}
		if (PlayerPrefs.HasKey ("songNum")) {
			globalVariables.songNumber=PlayerPrefs.GetInt("songNum");
			
		}
	}
	void saveGame()
	{
		// Clearing first stops ghost indices from a longer earlier recording from lingering past
		// the new list's end, where loadGame would read them as part of the new recording.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt ("button_A_selected", globalVariables.button_A_selected);
		PlayerPrefs.SetInt ("button_B_selected", globalVariables.button_B_selected);
		PlayerPrefs.SetInt ("button_C_selected", globalVariables.button_C_selected);
		PlayerPrefs.SetInt ("button_Camera_selected", globalVariables.button_Camera_selected);
		PlayerPrefs.SetInt ("button_Pause_selected", globalVariables.button_Pause_selected);
		PlayerPrefs.SetInt ("controlMode", globalVariables.controlMode);
		if(globalVariables.musicActive==true)
		{
			PlayerPrefs.SetInt ("musicActive",1);
		}else
		{
			PlayerPrefs.SetInt ("musicActive",0);		
		}
		if(globalVariables.shadowsActive==true)
		{
			PlayerPrefs.SetInt ("shadowsActive",1);
		}else
		{
			PlayerPrefs.SetInt ("shadowsActive",0);		
		}
		PlayerPrefs.SetInt ("carSelected",globalVariables.carSelected);
		PlayerPrefs.SetInt ("cameraModeSelected",globalVariables.cameraModeSelected);
		PlayerPrefs.SetFloat ("nitro",globalVariables.nitro);
		PlayerPrefs.SetInt ("videos4Cars",globalVariables.videosForCars);
		PlayerPrefs.SetInt ("videos4Challenges",globalVariables.videosForChallenges);
		for (int i=0;i<3;i++) {
			
			for(int j=0;j<8;j++)
			{
				for(int x=0;x<4;x++)
				{
					
					PlayerPrefs.SetInt ("medal_mode"+i+"_cup"+j+"_track"+x, globalVariables.medals[i,j,x]);			
					
				}
				
			}
		}
		for(int i=0;i<16;i++)
		{
			PlayerPrefs.SetInt("records"+i,globalVariables.records[i]);
		}
		for(int i=0;i<32;i++)
		{
			PlayerPrefs.SetInt("timeAttackRecords"+i,globalVariables.timeAttackRecords[i]);
		}
		for(int i=0;i<32;i++)
		{
			PlayerPrefs.SetInt("questCompleted"+i,globalVariables.questCompleted[i]);
		}
		
		
		for (int i=0;i<8;i++) {
			
			for (int j=0;j<4;j++) {
				
				
				// A null slot here makes saveGame return at once, which skips the remaining ghost
				// slots, every rotation, the music settings and the final Save call.
				List<Vector3> ghostCoords = globalVariables.ghostPos [i, j];
				
				if (ghostCoords == null) {
					return;
				}
				
				for (int z=0;z<ghostCoords.Count;z++) {
					
					Vector3 coords=ghostCoords[z];
					
					
					PlayerPrefs.SetFloat("ghPosX_cup"+i+"_track"+j+"_index"+z, coords.x);
					PlayerPrefs.SetFloat("ghPosY_cup"+i+"_track"+j+"_index"+z, coords.y);
					PlayerPrefs.SetFloat("ghPosZ_cup"+i+"_track"+j+"_index"+z, coords.z);
					
				}
				
				
			}
			
		}
		
		for (int i=0;i<8;i++) {
			
			for (int j=0;j<4;j++) {
				
				
				// Each ghostRot slot must hold a list here; loadGame always stores one, even an
				// empty one.
				List<Vector3> ghostRot = globalVariables.ghostRot [i, j];
				
				
				for (int z=0;z<ghostRot.Count;z++) {
					
					Vector3 coords=ghostRot[z];
					
					
					PlayerPrefs.SetFloat("ghRotX_cup"+i+"_track"+j+"_index"+z, coords.x);
					PlayerPrefs.SetFloat("ghRotY_cup"+i+"_track"+j+"_index"+z, coords.y);
					PlayerPrefs.SetFloat("ghRotZ_cup"+i+"_track"+j+"_index"+z, coords.z);
					
				}
				
				
			}
			
		}
		
		PlayerPrefs.SetString ("musicPath", globalVariables.musicPath);
		PlayerPrefs.SetInt ("songNum",globalVariables.songNumber);
		// Save writes the changed preferences to storage; without it they may be kept only in
		// memory.
		PlayerPrefs.Save ();
		
	}

	/// <summary>
	/// This skips DeleteAll, so every other stored key keeps its value.
	/// </summary>
	public void saveVideoRewards()
	{

		PlayerPrefs.SetFloat ("nitro",globalVariables.nitro);
		PlayerPrefs.SetInt ("videos4Cars",globalVariables.videosForCars);
		PlayerPrefs.SetInt ("videos4Challenges",globalVariables.videosForChallenges);
		PlayerPrefs.Save ();
		
	}


}
