/*
 * System menu buttons. They close the menu, open or close the how-to-play panel, quit the app, or
 * save progress. To save, systembtn2 clears PlayerPrefs and writes each btn_uictrl array element
 * under its key prefix plus index, along with the play time.
 */
using UnityEngine;

public class system_btn : MonoBehaviour {
    public GameObject how_to_play;

    void systembtnx()
    {
        how_to_play.SetActive(false);
        gameObject.SetActive(false);
    }

    void systembtn1()
    {
        how_to_play.SetActive(true);
    }

    void systembtn2()
    {
        // Clears every stored key first, so entries that the arrays below no longer cover are
        // dropped.
        PlayerPrefs.DeleteAll();

        int[] celldeta = new int[btn_uictrl.mybag.Length];

        for (int i = 0; i < celldeta.Length; i++)
        {
            if (btn_uictrl.mybag[i] != null)
            {
                // Saves itemno + 1 so that 0 can mean an empty cell; itemno 0 is stored as 1.
                celldeta[i] = btn_uictrl.mybag[i].GetComponent<itemdeta>().itemno + 1;//get cell detail
                PlayerPrefs.SetInt("cell_deta" + i, celldeta[i]);
            }
            else
            {
                celldeta[i] = 0;
                PlayerPrefs.SetInt("cell_deta" + i, celldeta[i]);
            }

        }

        for (int i = 0; i < btn_uictrl.mitem_nm1.Length; i++)
        {
            // Index 0 writes "mitem_deta0", the key st_ctrl checks before allowing a continue, and
            // this needs mitem_nm1 to have at least one entry.
            PlayerPrefs.SetInt("mitem_deta" + i, btn_uictrl.mitem_nm1[i]);//mitem numbers
        }

        for (int j = 0; j < btn_uictrl.mswp_block.Length; j++)
        {
            // PlayerPrefs has no bool type, so flags are stored as 1 or 0.
            if (btn_uictrl.mswp_block[j])
                PlayerPrefs.SetInt("mswp_deta" + j, 1);//weapon make
            else
                PlayerPrefs.SetInt("mswp_deta" + j, 0);
        }

        for (int j = 0; j < btn_uictrl.tp_unclock.Length; j++)
        {
            if (btn_uictrl.tp_unclock[j])
                PlayerPrefs.SetInt("tp_deta" + j, 1);//teleport station
            else
                PlayerPrefs.SetInt("tp_deta" + j, 0);
        }

        for (int j = 0; j < btn_uictrl.stage_clear.Length; j++)
        {
            if (btn_uictrl.stage_clear[j])
                PlayerPrefs.SetInt("stage_clear_deta" + j, 1);//stage clear
            else
                PlayerPrefs.SetInt("stage_clear_deta" + j, 0);
        }

        for (int j = 0; j < btn_uictrl.chest_get.Length; j++)
        {
            if (btn_uictrl.chest_get[j])
                PlayerPrefs.SetInt("chest_deta" + j, 1);//chest get
            else
                PlayerPrefs.SetInt("chest_deta" + j, 0);
        }

        for (int j = 0; j < btn_uictrl.treehole_clear.Length; j++)
        {
            if (btn_uictrl.treehole_clear[j])
                PlayerPrefs.SetInt("treehole_clear_deta" + j, 1);
            else
                PlayerPrefs.SetInt("treehole_clear_deta" + j, 0);
        }

        // Saved as a float under one key.
        PlayerPrefs.SetFloat("play_time", time_counter.time);
    }

    void systembtn3()
    {
        Application.Quit();
    }
    void howtoplayx()
    {
        how_to_play.SetActive(false);
    }
}
