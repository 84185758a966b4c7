/*
 * Writes progress directly: GetAllCar sets the owned count for car ids 0 to 20 to 1, overwriting
 * any higher count, and GetMoney passes a coin amount as a string to the user data.
 */
using UnityEngine;

public class GMOrder : GameInst<GMOrder>
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void GetAllCar()
	{
        for (int i = 0; i < 21; i++)
        {
            PlayerPrefs.SetInt(UserInfo.CARCOUNT+i, 1);
        }
    }

	public void GetMoney()
	{
        DataInst<UserInfo>.Inst.myCoin("100000000000");
    }
}
