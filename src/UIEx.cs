/*
 * Trades EX points for stamina, coins or free X. Each button checks DB.instance.CurrentEx against
 * its cost and shows a dialog and stops if it is short; otherwise it changes the balances and
 * redraws the EX label, which is also redrawn on every enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEx : MonoBehaviour {

    [SerializeField] private UIController uiController;

    [SerializeField] private Button btnExSta;
    [SerializeField] private Button btnExCoin;
    [SerializeField] private Button btnExX;

    [SerializeField] private Text txEx;

    

    void Awake()
    {
        btnExSta.onClick.AddListener(toChangeSta);
        btnExCoin.onClick.AddListener(toChangeCoin);
        btnExX.onClick.AddListener(toChangeX);
    }

    

	// Use this for initialization
	void OnEnable () {
        txEx.text = DB.instance.CurrentEx.ToString() + " EX";


    }
	
    void toChangeSta()
    {
        // Only a stamina of exactly 100 counts as full; any other value goes on to the cost check.
        if (DB.instance.CurrentSta == 100)
        {
            if (DB.instance.Lang == "ja")
            {
                uiController.dialog.PutDialogOk("スタミナが最大です\nこれ以上増やす事は出来ません");
            }
            else
            {
                uiController.dialog.PutDialogOk("活力是满的.");
            }
            return;
        }

        // The cost is checked before it is taken, so CurrentEx stays at zero or above after a
        // trade. Stamina costs 150 EX here, and coins and X cost 300 each.
        if(DB.instance.CurrentEx < 150)
        {
            if (DB.instance.Lang == "ja")
            {
                uiController.dialog.PutDialogOk("EX が足りません");
            }
            else
            {
                uiController.dialog.PutDialogOk("对不起你的经验点不足.");
            }
            return;
        }

        DB.instance.CurrentEx -= 150;
        DB.instance.FluctStamina(100);
        txEx.text = DB.instance.CurrentEx.ToString() + " EX";
    }


    void toChangeCoin()
    {
        if (DB.instance.CurrentEx < 300)
        {
            if (DB.instance.Lang == "ja")
            {
                uiController.dialog.PutDialogOk("EX が足りません");
            }
            else
            {
                uiController.dialog.PutDialogOk("对不起你的经验点不足.");
            }
            return;
        }

        // 300 EX buys 100 coins here, and 300 EX buys 10 free X in toChangeX.
        DB.instance.CurrentCoin += 100;
        DB.instance.CurrentEx -= 300;
        txEx.text = DB.instance.CurrentEx.ToString() + " EX";
    }

    void toChangeX()
    {
        if (DB.instance.CurrentEx < 300)
        {
            if (DB.instance.Lang == "ja")
            {
                uiController.dialog.PutDialogOk("EX が足りません");
            }
            else
            {
                uiController.dialog.PutDialogOk("对不起你的经验点不足.");
            }
            return;
        }

        DB.instance.CurrentFreeX += 10;
        DB.instance.CurrentEx -= 300;
        txEx.text = DB.instance.CurrentEx.ToString() + " EX";
    }

}
