/*
 * Shows a combo count such as x3 on UI text placed over the kill's arena position. The text is
 * coloured by count, and its hide animation is triggered after two seconds. Turning the object off
 * is a separate call to deactivate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboText : MonoBehaviour
{
    private float lifeTimer = 0f;
    private Text text;
    private Shadow shadow;
    private Animator textAnimator;
    public Color twoComboColor;
    public Color twoComboShadowColor;
    public Color threeComboColor;
    public Color threeComboShadowColor;
    public Color fourComboColor;
    public Color fourComboShadowColor;
    public Color fiveComboColor;
    public Color fiveComboShadowColor;
    public Color sixComboColor;
    public Color sixComboShadowColor;

    private void Awake()
    {
        text = GetComponent<Text>();
        shadow = GetComponent<Shadow>();
        textAnimator = GetComponent<Animator>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // When the timer runs out, only the hide trigger fires; the object stays active until
        // deactivate is called.
        if (lifeTimer > 0f)
        {
            lifeTimer -= Time.deltaTime;
            if (lifeTimer <= 0f)
            {
                textAnimator.SetTrigger("hide");
            }
        }
    }

    public void activate(int kills, Vector3 position)
    {
        // World x from -17.5 to 17.5 maps to -430 to 430 anchored units, and z from -12 to 12 maps
        // to -250 to 250. Example: x 8.75 gives 215.
        float posX =  430 * position.x / 17.5f;
        float posY =  250 * position.z / 12f;
        text.rectTransform.anchoredPosition = new Vector2(posX, posY);
        text.text = "x" + kills;
        // Counts below 2 keep whatever colours were set last, and all counts of 6 and above share
        // one pair.
        if (kills == 2)
        {
            text.color = twoComboColor;
            shadow.effectColor = twoComboShadowColor;
        }
        else if (kills == 3)
        {
            text.color = threeComboColor;
            shadow.effectColor = threeComboShadowColor;
        }
        else if (kills == 4)
        {
            text.color = fourComboColor;
            shadow.effectColor = fourComboShadowColor;
        }
        else if (kills == 5)
        {
            text.color = fiveComboColor;
            shadow.effectColor = fiveComboShadowColor;
        }
        else if (kills >= 6)
        {
            text.color = sixComboColor;
            shadow.effectColor = sixComboShadowColor;
        }

        lifeTimer = 2f;
        gameObject.SetActive(true);
        textAnimator.SetTrigger("show");
    }

    public void deactivate()
    {
        gameObject.SetActive(false);
    }
}
