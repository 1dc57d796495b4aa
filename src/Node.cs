/*
 * Holds one checkpoint Transform; RaceRanking gives each car one as its currentNode.
 */
using UnityEngine;

public class Node
{
	public Transform node;
}
