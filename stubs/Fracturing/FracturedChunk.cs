// Stand-in for the Ultimate Fracturing asset's FracturedChunk: one piece of a FracturedObject that breaks off on Impact.
using System.Collections.Generic;
using UnityEngine;

public class FracturedChunk : MonoBehaviour
{
	public bool IsDetachedChunk;

	// Breaks this chunk, and the attached chunks of its object within fRadius of v3Position, off the object (a
	// kinematic chunk holds still until then), each with an fForce impulse away from v3Position;
	// bAlsoImpactFreeChunks: chunks already off in the radius get the impulse too.
	public void Impact(Vector3 v3Position, float fForce, float fRadius, bool bAlsoImpactFreeChunks)
	{
		FracturedObject owner = transform.parent ? transform.parent.GetComponent<FracturedObject>() : null;
		List<FracturedChunk> chunks = owner ? owner.ListFracturedChunks : new List<FracturedChunk> { this };
		foreach (FracturedChunk c in chunks)
		{
			if (c != this && (Vector3.Distance(c.transform.position, v3Position) > fRadius || (c.IsDetachedChunk && !bAlsoImpactFreeChunks)))
			{
				continue;
			}
			c.IsDetachedChunk = true;
			c.gameObject.SetActive(true);
			Rigidbody rb = c.GetComponent<Rigidbody>();
			if (rb)
			{
				rb.isKinematic = false;
				rb.AddExplosionForce(fForce, v3Position, 0f, 0f, ForceMode.Impulse);
			}
		}
	}
}
