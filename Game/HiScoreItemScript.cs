/*
 * One leaderboard row. It writes rank, name and score into optional TextMesh fields, swaps their
 * shared text material to highlight a row, and picks a background material for the plane by level
 * index.
 */
using UnityEngine;

public class HiScoreItemScript : MonoBehaviour {
	
	public enum ScoreFormat
	{
		Points,
		Percentage,
		Duration
	}
	
	public Material[] levelMaterials;	
	
	public TextMesh scorePos;
	public TextMesh scoreName;
	public TextMesh scorePerc;
	public TextMesh scoreScore;
	public TextMesh scoreTime;

	public PlaneMesh planeMesh;
	
	// Use this for initialization
	void Awake()
	{
	}
	
	public ScoreFormat Format { get; set; }
	
	
	/// <summary>
	/// A null material leaves the current materials unchanged, and each unassigned TextMesh is
	/// skipped.
	/// </summary>
	public void setMaterial(Material in_material)
	{
		if(in_material != null)
		{
			if(scorePos != null)
			{
				scorePos.renderer.material = in_material;
			}
			if(scoreName != null)
			{
				scoreName.renderer.material = in_material;
			}
			if(scorePerc != null)
			{
				scorePerc.renderer.material = in_material;
			}
			if(scoreScore != null)
			{
				scoreScore.renderer.material = in_material;
			}
			if(scoreTime != null)
			{
				scoreTime.renderer.material = in_material;
			}
		}
		
	}
	
	public void setLevel(int level)
	{
		// A negative or out-of-range level, or a missing array or plane, leaves the background
		// material as it is.
		if(level >= 0 && levelMaterials != null && level < levelMaterials.Length && planeMesh != null)
		{
			planeMesh.renderer.material = levelMaterials[level];	
		}
	}
	
	public int Rank 
	{ 
		set
		{
			if(scorePos != null)
			{
				scorePos.text = value.ToString();
			} 
		}
	}
	
	
	public int Score 
	{ 
		set
		{
			// Writes plain digits with no separators; callers that need another format set
			// ScoreFormatted directly.
			ScoreFormatted = value.ToString();
		}
	}
	
	public string ScoreFormatted
	{
		set
		{
			if(scoreScore != null)
			{
				scoreScore.text = value;
			}
		}
	}

	public string Name 
	{ 
		get
		{
			return scoreName.text;
		}
		set
		{
			// Every setter skips its TextMesh when it is unassigned, so a row layout can omit any
			// column.
			if(scoreName != null)
			{
				scoreName.text = value;	
			}
		}
	}
}
