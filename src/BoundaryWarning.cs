/*
 * Calls GotoCenter with this trigger's transform on every AI-tagged collider that enters.
 */
using UnityEngine;

public class BoundaryWarning : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("AI"))
		{
			other.GetComponent<AIActor>().GotoCenter(transform);
		}
	}
}
