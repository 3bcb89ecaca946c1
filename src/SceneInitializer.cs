/*
 * Waits two seconds after start, then asks the scene manager singleton to load its own scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneInitializer : MonoBehaviour
{
    IEnumerator Start() {
	    yield return new WaitForSeconds(2.0f);
        SceneManagerOP.ins.LoadOwnScene();
	}
}
