/*
 * Runs the restaurant menu book. At start it picks the Chinese or the English DragonBones book,
 * then pages through it with a two-clip animation per turn. NextPage and PreviousPage play a page
 * clip and set a turning state. FinishedAnimation then plays the matching _Finish clip and, when
 * that completes, reveals the dish page for curPage and returns to showOver, the only state in
 * which NextPage or PreviousPage act. TurnLeft and TurnRight swap plain page objects without
 * animation, and GetDishByName jumps straight to a dish's page.
 */
using UnityEngine;
using DragonBones;
using UnityEngine.UI;

public class ResturantMenu : Singleton<ResturantMenu>
{
    enum MenuState
    {
        wait,
        turningPrevious,
        turningNext,
        turnOver,
        showing,
        showOver
    }


    public UnityArmatureComponent CnBook;
    public UnityArmatureComponent EngBook;
    UnityArmatureComponent book;
    public Button btnNextPage;
    public Button btnPreviousPage;
    public Button btnOpenPage;
    /// <summary>
    /// Starts as showOver so the NextPage call in Start is accepted.
    /// </summary>
    private MenuState menuState = MenuState.showOver;
    public string[] nextPageName;
    public string[] previousPageName;
    public ResturantDish[] dishes;
    public GameObject[] objDishPages;
    public GameObject[] objPages;
    /// <summary>
    /// Treated as 1-based for the animated book, where the name arrays are read at curPage - 1.
    /// TurnLeft and TurnRight treat it as 0-based and index objPages directly.
    /// </summary>
    int curPage;
    public GameObject objCurPage;



    // Start is called before the first frame update
    void Start()
    {
        if (LanguageLocalization.IsChinese)
        {
            CnBook.gameObject.SetActive(true);
            book = CnBook;
        }
        else
        {
            EngBook.gameObject.SetActive(true);
            book = EngBook;
        }
        book.AddEventListener(EventObject.COMPLETE, FinishedAnimation);
        // Opens the book: curPage goes from 0 to 1 and nextPageName[0] plays.
        NextPage();
        // A controller name that no animation uses keeps animation timelines from driving these
        // slots, and display index -1 leaves the slots showing nothing.
        book.armature.GetSlot("寿司暗").displayController = "不和动画重名";
        book.armature.GetSlot("寿司暗").displayIndex = -1;
        book.armature.GetSlot("三文鱼牛油果暗").displayController = "不和动画重名";
        book.armature.GetSlot("三文鱼牛油果暗").displayIndex = -1;

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 根据寿司名称获取详细信息
    /// </summary>
    /// <param name="dishName"></param>
    /// <returns></returns>
    public ResturantDish GetDishByName(string dishName)
    {
        foreach (ResturantDish d in dishes)
        {
            if (d.dishName == dishName)
            {
                // Hides whichever page was shown and makes the dish's parent page current. When no
                // name matches, the method returns null and leaves the pages unchanged.
                objCurPage.SetActive(false);
                d.transform.parent.gameObject.SetActive(true);
                objCurPage = d.transform.parent.gameObject;
                return d;
            }
        }
        return null;
    }

    public void TurnLeft()
    {
        if (curPage <= 0)
        {
            Debug.Log("已经是第一页");
            return;
        }
        curPage--;
        objCurPage.SetActive(false);
        objPages[curPage].SetActive(true);
        objCurPage = objPages[curPage];
    }

    public void TurnRight()
    {
        if (curPage >= objPages.Length - 1)
        {
            Debug.Log("已经是最后一页");
            return;
        }
        curPage++;
        objCurPage.SetActive(false);
        objPages[curPage].SetActive(true);
        objCurPage = objPages[curPage];
    }

    public void PreviousPage()
    {

        if (menuState != MenuState.showOver)
        {
            return;
        }
        // Clamped to 1, so a back turn from page 1 does nothing; from page 3 it moves to 2 and
        // plays previousPageName[1].
        curPage--;
        if (curPage < 1)
        {
            curPage = 1;
            Debug.Log("已经是第一页了");
            return;
        }
        book.animation.Play(previousPageName[curPage - 1], 1);
        Debug.Log(curPage);
        foreach (GameObject obj in objDishPages)
        {
            obj.SetActive(false);
        }
        menuState = MenuState.turningPrevious;
    }

    public void NextPage()
    {
        if (menuState != MenuState.showOver)
        {
            return;
        }
        // The sound plays before the bounds check, so it is heard even when the book is already on
        // the last page.
        AudioManager.Instance.PlayEffect("菜单", false);

        curPage++;
        // Clamped: with four names, a call on page 4 leaves curPage at 4 and plays nothing.
        if (curPage > nextPageName.Length)
        {
            curPage = nextPageName.Length;
            Debug.Log("已经是最后一页了");
            return;
        }
        book.animation.Play(nextPageName[curPage - 1], 1);
        Debug.Log(curPage);
        if (curPage == 1)
        {
            btnOpenPage.gameObject.SetActive(false);
        }
        // Dish pages stay hidden until the _Finish clip completes in FinishedAnimation.
        foreach (GameObject obj in objDishPages)
        {
            obj.SetActive(false);
        }
        menuState = MenuState.turningNext;
    }

    public void SelectDish(string dishName)
    {
        GameObject objRole = ResturantRole.Instance.gameObject;
        // Stored so that ResturantRole.Start can restore the customer's pose when this scene is
        // entered again after the game.
        DataManager.Instance.SaveRoleTransform(objRole.transform.position, objRole.transform.localScale, objRole.transform.localRotation);
        DataManager.Instance.SaveSelectDish(dishName);
    }

    private void FinishedAnimation(string type, EventObject eventObj)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                if (menuState == MenuState.turningPrevious)
                {
                    // Each turn consists of two clips, and comparing names tells the completion of
                    // the first clip from that of its _Finish clip.
                    if (eventObj.animationState.name == previousPageName[curPage - 1])
                    {
                        book.animation.Play(previousPageName[curPage - 1] + "_Finish", 1);
                    }
                    else if (eventObj.animationState.name == previousPageName[curPage - 1] + "_Finish")
                    {
                        objDishPages[curPage - 1].SetActive(true);
                        menuState = MenuState.showOver;
                    }
                }
                else if (menuState == MenuState.turningNext)
                {
                    if (eventObj.animationState.name == nextPageName[curPage - 1])
                    {
                        book.animation.Play(nextPageName[curPage - 1] + "_Finish", 1);
                    }
                    else if (eventObj.animationState.name == nextPageName[curPage - 1] + "_Finish")
                    {
                        objDishPages[curPage - 1].SetActive(true);
                        menuState = MenuState.showOver;
                    }
                }
                break;
        }
    }


}
