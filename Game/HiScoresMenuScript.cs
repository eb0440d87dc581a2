using UnityEngine;


public class HiScoresMenuScript : MonoBehaviour
{
	public TextMesh gameModeText;
	public HiScoreTable hiScoreTable;				// Reference to the table that holds the scores
	public Material[] gameModeMaterials;
	public PlaneMesh gameModeIcon;
	public LocalizedTextAsset translator;
	
	private int startScoreIndex = 0;					// The index of the game type to pick from

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	void OnEnterPanel()
	{
		if(hiScoreTable != null)
		{
			// The table is reset before the label is refreshed, and neither happens without a
			// table.
			hiScoreTable.Reset();
			updateText();
		}
	}
	
	void OnGameMode(FrontEndItem item)
	{
	}
	
	private void updateText()
	{
		if(gameModeText != null)
		{
			// Game types not listed here leave the previous label text unchanged.
			switch(Settings.GameType)
			{
			case Settings.GameTypes.Arcade: 
				gameModeText.text = translator.Translate("fe_arcade");
				break;
				
			case Settings.GameTypes.Traditional: 
				gameModeText.text = translator.Translate("fe_25shots"); 
				break;
			
			case Settings.GameTypes.BinChallenge:
				gameModeText.text = translator.Translate("fe_bin_challenge");
				break;
			}
		}
		
		// The icon material is indexed by the GameType value, and the length check skips types
		// with no material.
		if(gameModeIcon != null && gameModeMaterials.Length > (int)Settings.GameType)
		{
			gameModeIcon.renderer.material = gameModeMaterials[(int)Settings.GameType];
		}
	}

}
