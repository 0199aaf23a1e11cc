/*
 * A MonoBehaviour component whose only member is an empty constructor.
 */
using UnityEngine;

public class CallJavaCode : MonoBehaviour {
	public CallJavaCode() {
	}
	
}
