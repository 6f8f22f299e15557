/*
 * Switches an object between detail levels by its distance to the main camera. Start collects
 * children named Lod_0, Lod_1 and Lod_2 in order, stopping at the first one missing, and splits
 * the scaled LOD distance into evenly spaced squared thresholds. Each update measures the squared
 * distance, picks a level and activates only that child.
 */
using UnityEngine;
using System.Collections.Generic;

public class LodUpdate : MonoBehaviour
{
	public float LodDistanceMultiplier = 1.0f;
	
	private List<GameObject> Lod = new List<GameObject>();
	private List<float> LodDistanceSqr = new List<float>();
	
	private int LodNumber = 2;
	private float LodDistance;
	
	private Transform t;
	private Transform ct;
	private float curDistanceSqr;
	private int ln;
	
	private void Start()
	{
		// Settings.LodDistance is scaled per object by LodDistanceMultiplier.
		LodDistance = Settings.LodDistance * LodDistanceMultiplier;
		
		t = transform;
		ct = Camera.main.transform;
		
		for (int i = 0; i < 3; i++)
		{
			Transform lod = t.FindChild("Lod_" + i);
			if (lod != null)
				Lod.Add(lod.gameObject);
			else
				break;
		}
		
		ln = Lod.Count - 1;
		
		LoadLodDistancesData();
	}
	
	private void LoadLodDistancesData()
	{
		int LCount = Lod.Count;
		
		for (int i = 0; i < LCount; i++)
		{
			// Even spacing: with three levels and LodDistance 90 the thresholds are 30, 60 and 90,
			// stored squared as 900, 3600 and 8100.
			float r = (i + 1) / (float)LCount;
			float d = LodDistance * r;
			LodDistanceSqr.Add(d * d);
		}
	}
	
	private void UpdateActualLodNumber()
	{		
		if (curDistanceSqr >= LodDistanceSqr[0])
		{
			// Searches from the highest level down for the band [previous, current). A distance at
			// or past the last threshold matches no band and keeps the previous LodNumber.
			for (int i = ln; i > 0; i--)
			{
				if (curDistanceSqr >= LodDistanceSqr[i - 1] && curDistanceSqr < LodDistanceSqr[i])
				{
					LodNumber = i;
					break;
				}
			}
		}
		else
		{
			LodNumber = 0;
		}
	}
	
	private void SetLodActivenesses()
	{
		int LCount = Lod.Count;
		
		for (int i = 0; i < LCount; i++)
		{
			// Exactly the child at LodNumber is active; if LodNumber is not below the count, every
			// child is deactivated.
			bool New = i == LodNumber;
			GameObject G = Lod[i];
			
			if (G.activeSelf != New)
				G.SetActive(New);
		}
	}
	
	private void UpdateCurrentDistanceData()
	{
		curDistanceSqr = (t.position - ct.position).sqrMagnitude;
	}
	
	private void UpdateLod()
	{
		UpdateCurrentDistanceData();
		UpdateActualLodNumber();
		SetLodActivenesses();
	}
	
	private void Update()
	{
		// Levels are recomputed only on frames where Main.LodsUpdateTime equals 0.
		if (Main.LodsUpdateTime == 0)
			UpdateLod();
	}
}
