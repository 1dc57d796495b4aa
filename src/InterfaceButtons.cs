/*
 * Component that only holds a reference to a confirm pop-up GameObject.
 */
using UnityEngine;

public class InterfaceButtons : MonoBehaviour
{
	public GameObject ConfirmPopUp;
}
