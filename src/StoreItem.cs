/*
 * A store entry button that passes its own item ID to its store menu's more-info handler when
 * clicked.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour
{
    public enum ItemID
    {
        Invalid,
        BLC,
        HTMF,
        SWDice,
        ElderSignOmens
    }

    public MenuStore MyStoreMenu;
    public ItemID MyID;

    public void Clicked()
    {
        MyStoreMenu.OnMoreInfoClicked(MyID);
    }
}
