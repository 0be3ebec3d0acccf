/*
 * Parameterless handler type for UI screen events.
 */
using UnityEngine;

public delegate void UIScreenEventHandler();
