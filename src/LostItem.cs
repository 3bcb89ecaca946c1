/*
 * A clickable pickup that counts down ten seconds, lights one of three back-light objects for the
 * share of that time still left, and destroys itself when the time runs out or one second after it
 * is touched. MiniGame reads lifeCircle to pick the score and calls OnTouch and ShowScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class LostItem : MonoBehaviour
{
    private Image itemImage;
    public GameObject fx;
    public GameObject[] backLight;
    public Text scoreText;

    private float lifeTime;
    private ParticleSystem.ColorOverLifetimeModule backLightModule;
    public float lifeCircle = 1.0f;
    private float suicideTime = 10;

    // Start is called before the first frame update
    void Start()
    {
        // The raycast in MiniGame matches hits by this exact name.
        this.name = "LostItem";
        itemImage = GetComponent<Image>();
        Invoke("Suicide", suicideTime);
    }

    // Update is called once per frame
    void Update()
    {
        lifeTime += Time.deltaTime;
        // Falls from 1 to 0 over suicideTime; after 4 seconds it is (10 - 4) / 10 = 0.6, which
        // lights backLight[1], so backLight needs at least three entries.
        lifeCircle = (suicideTime - lifeTime) / suicideTime;
        if (lifeCircle < 0.33f)
        {
            backLight[0].SetActive(false);
            backLight[1].SetActive(false);
            backLight[2].SetActive(true);
        }
        else if (lifeCircle < 0.66f)
        {
            backLight[0].SetActive(false);
            backLight[1].SetActive(true);
            backLight[2].SetActive(false);
        }
        else
        {
            backLight[0].SetActive(true);
            backLight[1].SetActive(false);
            backLight[2].SetActive(false);
        }
    }

    public void OnTouch()
    {
        SEControl.Play(Resources.Load<AudioClip>(SEControl.clickCrystalPath));
        itemImage.enabled = false;
        fx.GetComponent<ParticleSystem>().Play();
        this.gameObject.GetComponent<Collider>().enabled = false;
        Invoke("Suicide", 1);
    }

    public void ShowScore(int score)
    {
        scoreText.text = "+" + score;
        scoreText.enabled = true;
    }

    public void Suicide()
    {
        Destroy(this.gameObject);
    }
}
