/*
 * Runs when the level-complete screen starts. It maps the finished level to an index from 1 to 10,
 * shows the rate prompt after indices 2, 5 and 8, and unlocks the next level.
 */
using UnityEngine;

public class lvlcmplt : MonoBehaviour {

    public GameObject rate;
   
    void Start ()
    {
        int check = PlayerPrefs.GetInt("LevelNo");
        int unlocklevels = PlayerPrefs.GetInt("UnlockLevels");
        // With "Levelswaping" at 1, levels 3 to 6 count as 7 to 10.
        if (PlayerPrefs.GetInt("Levelswaping")==1)
        {
            if (check==3)
            {
                check = 7;
            }
            else if(check==4)
            {
                check = 8;
            }
            else if (check == 5)
            {
                check = 9;
            }
            else if (check == 6)
            {
                check = 10;
            }
        }
        if (check==2 || check==5 || check==8)
        {
            rate.SetActive(true);
        }
      
        
     
       
       

        // Only finishing the newest unlocked level advances UnlockLevels, for example 4 becomes 5.
        // Index 10 never raises it further.
        if (unlocklevels == check && check!=10)
        {
              PlayerPrefs.SetInt("UnlockLevels", unlocklevels + 1);
        }
        
      

    }
	
	
}
