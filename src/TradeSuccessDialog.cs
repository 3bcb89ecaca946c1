/*
 * Closes the dialog by destroying its object when OK is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeSuccessDialog : MonoBehaviour {

	
	public void OK () {
        Destroy(this.gameObject);
    }
}
