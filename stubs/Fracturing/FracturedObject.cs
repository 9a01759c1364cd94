// Stand-in for the Ultimate Fracturing asset's FracturedObject: a model broken into chunks (its children with FracturedChunk).
using System.Collections.Generic;
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
	public List<FracturedChunk> ListFracturedChunks
	{
		get
		{
			List<FracturedChunk> list = new List<FracturedChunk>();
			for (int i = 0; i < transform.childCount; i++)
			{
				FracturedChunk c = transform.GetChild(i).GetComponent<FracturedChunk>();
				if (c) list.Add(c);
			}
			return list;
		}
	}
}
