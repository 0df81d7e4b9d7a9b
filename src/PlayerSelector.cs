/*
 * Drives one player's avatar carousel on the character select screen. Start builds the list of
 * locked slots from achievement progress and shows slot 0. Update reads the horizontal direction
 * from this object's InputManager and moves the selection, which wraps around playersImages. Each
 * move slides the new and old portraits with tweens, fades them, bounces an arrow, and writes the
 * chosen type into UIManager's static field for P1 or P2. isAvatarAvailable tells
 * PlayerSelectionUI whether the current slot is locked. Slots map to types differently per player:
 * P1's slot k is type k, while P2's is type k+1, with slot 5 as Original.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlayerSelector : MonoBehaviour
{
    #region Components
    public AnimationCurve playerSelectionCurve;
    public Animator[] playersFadeAnimators;
    public UnityEngine.UI.Image[] playersImages;
    public Sprite[] disabledUGSprites;
    public UnityEngine.UI.Text[] playersLocks;
    #endregion

    #region Public Variables
    public Animator arrowLeft;
    public Animator arrowRight;
    /// <summary>
    /// False when setUpLockedPlayers added the current slot to unavailableAvatars; that list holds
    /// at most four entries.
    /// </summary>
    public bool isAvatarAvailable
    {
        get
        {
            if (unavailableAvatars.Contains(selectedAvatar))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    /// <summary>
    /// The type P2 gets for the slot shown: slot k gives type k+1, and the last slot, 5, gives
    /// Original.
    /// </summary>
    public PlayerType playerTwoType
    {
        get
        {
            if (selectedAvatar == 5)
            {
                return PlayerType.Original;
            }
            else
            {
                return (PlayerType)(selectedAvatar + 1);
            }
        }
    }
    #endregion

    #region Private Variables
    private InputManager input;
    private int lastAvatar = -1;
    /// <summary>
    /// Seconds between moves while a direction is held; a single tap also waits this long before
    /// the next move.
    /// </summary>
    private float inputDelay = 0.25f;
    //Unavalaible litst of sprites, type, that needs to be updated depending on progress
    private List<int> unavailableAvatars;
    /// <summary>
    /// Index into playersImages and the parallel playersFadeAnimators array, and the slot number
    /// used for the type mapping.
    /// </summary>
    private int selectedAvatar;
    private int lastIndex;
    private float inputTimer;
    #endregion
    #region Unity Method
    void Start()
    {
        unavailableAvatars = new List<int>();
        input = GetComponent<InputManager>();

        //Set all the locked sprite
        setUpLockedPlayers();


        // Slot 0 starts selected, but UIManager's type is written only on a move, so it keeps its
        // earlier value until the player moves.
        selectedAvatar = 0;
        playersFadeAnimators[selectedAvatar].SetTrigger("show");
    }

    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            // The timer counts down only while a move is blocked; once it reaches 0 or less, any
            // nonzero x moves one slot and restarts it.
            if (inputTimer <= 0)
            {
                Vector3 direction = input.getDirection();

                if (direction.x != 0)
                {
                    inputTimer = inputDelay;

                    if (direction.x > 0)
                    {
                        moveAvatarRight();
                    }
                    else
                    {
                        moveAvatarLeft();
                    }
                }
            }
            else
            {
                inputTimer -= Time.deltaTime;
            }
        }
    }
#endregion
    #region Methods
    //Right
    /// <summary>
    /// Moves the avatar right.
    /// </summary>
    public void moveAvatarRight()
    {
        if (enabled)
        {
            SoundManager.Instance.playInterfaceOptionSelect();
            lastIndex = selectedAvatar;

            selectedAvatar++;

            // Wraps past the last slot back to 0; with six images, slot 5 + 1 becomes 0.
            if (selectedAvatar > playersImages.Length - 1)
            {
                selectedAvatar = 0;
            }

            // False only with a single image, where the wrap lands on the same slot and no tween
            // or fade runs.
            if (selectedAvatar != lastIndex)
            {
                //PLayer
                TweenPosition tweenHide = TweenPosition.Begin(playersImages[selectedAvatar].gameObject, 0.3f, new Vector3(0, 0, 0));
                // The incoming portrait slides from x 300 to 0 along playerSelectionCurve, while
                // the outgoing one goes from 0 to -300 on the tween's default curve, so a right
                // move pushes portraits leftwards.
                tweenHide.animationCurve = playerSelectionCurve;
                tweenHide.from = new Vector3(300, 0);
                tweenHide = TweenPosition.Begin(playersImages[lastIndex].gameObject, 0.3f, new Vector3(-300, 0, 0));
                tweenHide.from = new Vector3(0, 0);

                //Arrow
                arrowRight.SetTrigger("bounce");

                //Fade
                playersFadeAnimators[selectedAvatar].SetTrigger("show");
                playersFadeAnimators[lastIndex].SetTrigger("hide");
            }

            //Update the UI
            if (input.index == InputIndex.One)
            {
                //Update the singlaton instance
                UIManager.playerOneType = (PlayerType)selectedAvatar;
            }
            else if (input.index == InputIndex.Two)
            {
                // Same slot-to-type mapping as playerTwoType: slot 5 gives Original, and slot 0
                // gives type 1.
                if (selectedAvatar == 5)
                {
                    UIManager.playerTwoType = PlayerType.Original;
                }
                else
                {
                    UIManager.playerTwoType = (PlayerType)(selectedAvatar + 1);
                }
            }
        }
    }

    //Left
    /// <summary>
    /// Moves the avatar left
    /// </summary>
    public void moveAvatarLeft()
    {
        if (enabled)
        {
            SoundManager.Instance.playInterfaceOptionSelect();

            lastIndex = selectedAvatar;

            selectedAvatar--;

            if (selectedAvatar < 0)
            {
                // Wraps below 0 to the last slot; with six images, 0 - 1 becomes 5.
                selectedAvatar = playersImages.Length - 1;
            }
            if (selectedAvatar != lastIndex)
            {
                //PLayer
                TweenPosition tweenHide = TweenPosition.Begin(playersImages[selectedAvatar].gameObject, 0.3f, new Vector3(0, 0, 0));
                tweenHide.animationCurve = playerSelectionCurve;
                // Mirror of the right move: the incoming portrait comes from -300 and the outgoing
                // one leaves to 300.
                tweenHide.from = new Vector3(-300, 0);
                tweenHide = TweenPosition.Begin(playersImages[lastIndex].gameObject, 0.3f, new Vector3(300, 0, 0));
                tweenHide.from = new Vector3(0, 0);

                //Arrow
                arrowLeft.SetTrigger("bounce");

                //Fade
                playersFadeAnimators[selectedAvatar].SetTrigger("show");
                playersFadeAnimators[lastIndex].SetTrigger("hide");

            }


            //Update the UI
            if (input.index == InputIndex.One)
            {
                //Update the singlaton instance
                UIManager.playerOneType = (PlayerType)selectedAvatar;
            }
            else if (input.index == InputIndex.Two)
            {
                if (selectedAvatar == 5)
                {
                    UIManager.playerTwoType = PlayerType.Original;
                }
                else
                {
                    UIManager.playerTwoType = (PlayerType)(selectedAvatar + 1);
                }
            }
        }
    }

    /// <summary>
    /// Sets up all locked players
    /// </summary>
    void setUpLockedPlayers()
    {
        // Achievements are read by fixed index, so the list must hold at least six entries.
        Achievement[] achs = AchievementManager.Instance.achievementList;
        int id = 4;
        // A locked achievement gives one slot its disabled sprite, shows current/target on a lock
        // label and marks the slot unavailable. The slot is one lower for P2 because P2's mapping
        // is shifted; achievement 4 locks slot 2 for P1 and slot 1 for P2, which are both type 2.
        if (!achs[id].isUnlocked)
        {
            int index = input.index == InputIndex.One ? 2 : 1;

            playersImages[index].sprite = disabledUGSprites[index];

            // The label's parent object is the one toggled, visible only while the achievement is
            // locked.
            playersLocks[0].transform.parent.gameObject.SetActive(true);
            playersLocks[0].text = achs[id].currentValue + "/" + achs[id].targetValue;

            //Player select 
            unavailableAvatars.Add(index);
        }
        else
        {
            playersLocks[0].transform.parent.gameObject.SetActive(false);
        }


        id = 5;
        if (!achs[id].isUnlocked)
        {
            int index = input.index == InputIndex.One ? 3 : 2;

            playersImages[index].sprite = disabledUGSprites[index];

            playersLocks[1].transform.parent.gameObject.SetActive(true);
            playersLocks[1].text = achs[id].currentValue + "/" + achs[id].targetValue;

            //Player select 
            unavailableAvatars.Add(index);
        }
        else
        {
            playersLocks[1].transform.parent.gameObject.SetActive(false);

        }

        id = 2;
        if (!achs[id].isUnlocked)
        {
            int index = input.index == InputIndex.One ? 4 : 3;

            playersImages[index].sprite = disabledUGSprites[index];

            playersLocks[2].transform.parent.gameObject.SetActive(true);
            playersLocks[2].text = achs[id].currentValue + "/" + achs[id].targetValue;

            //Player select 
            unavailableAvatars.Add(index);
        }
        else
        {
            playersLocks[2].transform.parent.gameObject.SetActive(false);

        }

        id = 3;
        if (!achs[id].isUnlocked)
        {
            // The last pair: achievement 3 locks slot 5 for P1 and slot 4 for P2, which are both
            // type 5 under the two mappings.
            int index = input.index == InputIndex.One ? 5 : 4;

            playersImages[index].sprite = disabledUGSprites[index];

            playersLocks[3].transform.parent.gameObject.SetActive(true);
            playersLocks[3].text = achs[id].currentValue + "/" + achs[id].targetValue;

            //Player select 
            unavailableAvatars.Add(index);
        }
        else
        {
            playersLocks[3].transform.parent.gameObject.SetActive(false);
        }
    }
    #endregion
}
