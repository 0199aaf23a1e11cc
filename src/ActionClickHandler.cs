/*
 * Parameterless callback type that dialogs invoke when a button is pressed.
 */
using UnityEngine;

public delegate void ActionClickHandler();
