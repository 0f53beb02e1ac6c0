/*
 * Empty MonoBehaviour: declares no members, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MobileDisableAutoSwitchControls : MonoBehaviour
{
}
