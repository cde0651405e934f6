/*
 * Each node links to every other node collider within 1.2 tile widths when it starts; Awake
 * creates the list first. Update draws these links, marking nodes with one link or none in
 * magenta.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavNode : MonoBehaviour
{
	public List<NavNode> Neighbours;
	
	void Awake()
	{
		Neighbours = new List<NavNode>();
	}

	void Start()
	{
		//Gather neighbours by overlap sphere
		Collider[] hits = Physics.OverlapSphere(transform.position, Map.Get().TileSize.x * 1.2f);
		foreach (Collider col in hits)
		{
			NavNode node = col.GetComponent<NavNode>();
			if (node != null && node != this)
			{
				Neighbours.Add(node);
			}
		}
	}

	void Update()
	{
		foreach (NavNode node in Neighbours)
		{
			Debug.DrawLine(transform.position + Vector3.up*0.1f, node.transform.position + Vector3.up*0.1f);
		}

		if (Neighbours.Count <= 1)
		{
			Debug.DrawLine(transform.position, transform.position + Vector3.up*2, Color.magenta);
		}
	}
}
