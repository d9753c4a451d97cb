/*
 * Shows a horizontally scrolling set of help pages, one per texture, with previous, next and back
 * buttons. DisplayHelp builds the pages INTERVAL_X apart under one root object and creates the
 * buttons. Update then turns pointer input into dragging the root, swipe page flips or button
 * taps. Every page change goes through MovePage, which clamps the index and tweens the root, and
 * EndMovePage updates the arrow buttons when that tween finishes. The back button runs an exit
 * animation, then hands control to the Title component on the GameController-tagged object and
 * destroys this one.
 */
using UnityEngine;
using System.Collections;

public class HelpController : MonoBehaviour
{
    public GameObject helpPagePrefab;
    
    public Texture2D[] helpPageTextures;
    
    public GameObject leftButtonPrefab;
    
    public GameObject rightButtonPrefab;
    
    public GameObject backButtonPrefab;

    
    private GameObject rootOfHelpPages;

    private GameObject[] helpPages;

    private GameObject leftButton;

    private GameObject rightButton;

    private GameObject backButton;
    
    private int pages;

    /// <summary>
    /// currentPage is 1-based, in the range 1 to pages.
    /// </summary>
    private int currentPage;

    private static float INTERVAL_X = 8.0f;

    /// <summary>
    /// Vector3.left marks that no press is being tracked; drags and releases are ignored while it
    /// holds, and it is restored after each release.
    /// </summary>
    private Vector3 touchDown = Vector3.left;

    private Vector3 touchMove;
    
    void Start()
    {
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1")) {
            touchDown = Input.mousePosition;
            touchMove = touchDown;
        } else if (Input.GetButton("Fire1") && touchDown != Vector3.left) {
            // The horizontal pixel change since the last frame is divided by 100 to get world
            // units; a 50-pixel drag shifts the pages 0.5 units.
            float mouseX = Input.mousePosition.x - touchMove.x;
            touchMove = Input.mousePosition;
            rootOfHelpPages.transform.Translate(mouseX / 100, 0, 0);
        } else if (Input.GetButtonUp("Fire1")) {
            if (touchDown == Vector3.left) {
                return;
            }
            // A release more than 240 pixels left of the press point goes to the next page, and
            // more than 240 pixels right goes to the previous one.
            if (Input.mousePosition.x - touchDown.x < -240.0f) {
                MovePage(currentPage + 1);
            } else if (Input.mousePosition.x - touchDown.x > 240.0f) {
                MovePage(currentPage - 1);
            } else if (Vector3.Distance(Input.mousePosition, touchDown) < 50.0f) {
                Vector3 mousePos = Input.mousePosition;
                mousePos.z = -Camera.main.transform.position.z;
                Vector3 tapPoint = Camera.main.ScreenToWorldPoint(mousePos);
                // A zero-radius sphere only finds colliders that contain the point, and only the
                // first one is used.
                Collider[] hit = Physics.OverlapSphere(tapPoint, 0.0f);
                if (hit.Length > 0) {
                    PushButton(hit[0].gameObject);
                } else {
                    // Any drag moved the root, so a tap on nothing or a short drag snaps back to
                    // the current page.
                    MovePage(currentPage);
                }
            } else {
                MovePage(currentPage);
            }
            touchDown = Vector3.left;
        }
    }
    
    public void DisplayHelp()
    {
        InitHelpPages();
        InitButtons();
    }

    
    private void InitHelpPages()
    {
        currentPage = 1;

        rootOfHelpPages = new GameObject("HelpPages");
        rootOfHelpPages.transform.parent = transform;
        
        pages = helpPageTextures.Length;
        helpPages = new GameObject[pages];
        for (int i = 0; i < pages; i++) {
            helpPages[i] = Instantiate(helpPagePrefab) as GameObject;
            // Page i is placed i * 8 units to the right of the prefab's position; its label reads,
            // for example, "2/5".
            helpPages[i].transform.position += i * Vector3.right * INTERVAL_X;
            helpPages[i].transform.parent = rootOfHelpPages.transform;
            helpPages[i].transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = helpPageTextures[i];
            helpPages[i].GetComponent<TextMesh>().text = (i + 1) + "/" + pages;
        }

        Hashtable args = new Hashtable();
        args.Add("x", INTERVAL_X);
        args.Add("time", 0.3f);
        args.Add("easetype", iTween.EaseType.easeOutBounce);
        // MoveFrom with x = INTERVAL_X makes the first page bounce in from x = 8 to its place.
        iTween.MoveFrom(helpPages[currentPage - 1], args);

        AudioManager.PlayPageSE();

        // Enabling the component lets Update start handling input.
        enabled = true;
    }

    private void InitButtons()
    {
        // The button row's height is scaled by the screen factors held in GameController.
        float ORG_Y = (-5.7f) * GameController.HEIGHT_RATIO + GameController.HEIGHT_OFFSET;

        Hashtable args = new Hashtable();
        // With MoveFrom, the buttons rise two units into place.
        args.Add("y", ORG_Y - 2);
        args.Add("time", 0.5f);
        args.Add("easetype", iTween.EaseType.easeOutBounce);

        leftButton =
            Instantiate(leftButtonPrefab, new Vector3(-3.1f, ORG_Y, 0), Quaternion.identity) as GameObject;
        leftButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_LEFT_PAGE");
        leftButton.transform.parent = transform;
        // The left arrow starts hidden because the view opens on page 1; EndMovePage reveals it
        // later.
        leftButton.SetActive(false);

        rightButton =
            Instantiate(rightButtonPrefab, new Vector3(3.1f, ORG_Y, 0), Quaternion.identity) as GameObject;
        rightButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_RIGHT_PAGE");
        rightButton.transform.parent = transform;
        // With only one page there is no next page, so the right arrow is hidden instead of
        // animated.
        if (pages == 1) {
            rightButton.SetActive(false);
        } else {
            iTween.MoveFrom(rightButton, args);
        }
        
        backButton =
            Instantiate(backButtonPrefab, new Vector3(0, ORG_Y, 0), Quaternion.identity) as GameObject;
        backButton.GetComponent<TextMesh>().text = Localize.GetString("BUTTON_TITLE");
        backButton.transform.parent = transform;
        iTween.MoveFrom(backButton, args);
    }

    private void PushButton(GameObject obj)
    {
        Hashtable args = new Hashtable();
        args.Add("time", 0.3f);
        args.Add("oncompletetarget", gameObject);

        // Only the back button adds an oncomplete, so its action waits for the shake to end. The
        // arrows change page at once while their shake runs alongside.
        if (obj == backButton) {
            AudioManager.PlayButtonSE();
            args.Add("amount", Vector3.one * 0.1f);
            args.Add("oncomplete", "HelpPushBackButton");
            iTween.ShakeScale(obj, args);
        } else if (obj == leftButton) {
            args.Add("amount", Vector3.left * 0.2f);
            iTween.ShakeScale(obj, args);
            MovePage(currentPage - 1);
        } else if (obj == rightButton) {
            args.Add("amount", Vector3.right * 0.2f);
            iTween.ShakeScale(obj, args);
            MovePage(currentPage + 1);
        }
    }

    private void HelpPushBackButton()
    {
        AudioManager.PlayPageSE();

        Hashtable args = new Hashtable();

        args.Add("x", -INTERVAL_X);
        args.Add("time", 0.3f);
        args.Add("easetype", iTween.EaseType.easeInBack);
        // The current page slides one page width off to the left.
        iTween.MoveBy(helpPages[currentPage - 1], args);

        // The table is cleared and reused so the buttons drop two units. Only the back button's
        // tween carries the callback, so HelpPushBackButtonEnd runs once.
        args.Clear();
        args.Add("y", -2);
        args.Add("time", 0.3f);
        iTween.MoveBy(leftButton, args);
        iTween.MoveBy(rightButton, args);

        args.Add("oncompletetarget", gameObject);
        args.Add("oncomplete", "HelpPushBackButtonEnd");
        iTween.MoveBy(backButton, args);
    }

    private void HelpPushBackButtonEnd()
    {
        GameObject.FindGameObjectWithTag("GameController").GetComponent<Title>().DisplayTitle();
        // The pages and buttons are parented under this object, so destroying it removes them as
        // well.
        Destroy(gameObject);
    }

    private void MovePage(int page)
    {
        // The sound plays only when the clamped target differs, so a swipe past the last page
        // snaps back silently.
        if (Mathf.Clamp(page, 1, pages) != currentPage) {
            AudioManager.PlayPageSE();
        }
        
        currentPage = page;
        if (currentPage < 1) {
            currentPage = 1;
        } else if (currentPage > pages) {
            currentPage = pages;
        }

        Hashtable args = new Hashtable();
        // The root moves to -8 * (page - 1); for page 3 it goes to x = -16, which brings the third
        // page, placed at +16, to the start position.
        args.Add("x", -INTERVAL_X * (currentPage - 1));
        args.Add("time", 0.5f);
        args.Add("oncompletetarget", gameObject);
        args.Add("oncomplete", "EndMovePage");
        iTween.MoveTo(rootOfHelpPages, args);
    }

    private void EndMovePage()
    {
        // Each arrow is shown only when a page exists in its direction.
        if (currentPage > 1) {
            leftButton.SetActive(true);
        } else {
            leftButton.SetActive(false);
        }
        if (currentPage < pages) {
            rightButton.SetActive(true);
        } else {
            rightButton.SetActive(false);
        }
    }
}
