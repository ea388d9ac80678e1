/*
 * Holds the content tabs and switches between them on request from the navigation bar. Initialize
 * collects an IUITab from each holder, marks tabs[2] current and initializes the four concrete
 * tabs; ShowTab finishes running slides and shows the requested tab from the side given by ID
 * order.
 */
using DG.Tweening;
using UnityEngine;

public class UITabsController : MonoBehaviour
{
    public IUITab currentTab;
    public IUITab[] tabs;
    public GameObject[] tabsHolders;

    public StorageTab storageTab;
    public ProcessTab processTab;
    public SellTab sellTab;
    public CraftTab craftTab;

    public void Initialize()
    {
        tabs = new IUITab[tabsHolders.Length];

        for (int i = 0; i < tabsHolders.Length; i++)
        {
            tabs[i] = tabsHolders[i].GetComponent<IUITab>();
        }

        currentTab = tabs[2];

        processTab.Initialize();
        storageTab.Initialize();
        sellTab.Initialize();
        craftTab.Initialize();
    }

    public void OnStartInitialize()
    {
        processTab.OnStartInitialize();
    }

    public void ShowTab(int tabID)
    {
        // tabID indexes tabs and is compared with GetID, so each holder's tabID must equal its
        // index.
        if(currentTab.GetID() == tabID) return;
        
        DOTween.Kill(currentTab, true);
        DOTween.Kill(currentTab, true);
        DOTween.Kill(tabs[tabID], true);
        
        // Example: going from tab 2 to tab 4, the new tab shows with direction 1 and tab 2 hides
        // with -1.
        if (currentTab.GetID() > tabID)
        {
            tabs[tabID].Show(-1, currentTab);
        }
        else
        {
            tabs[tabID].Show(1, currentTab);
        }

        currentTab = tabs[tabID];
    }
}
