/*
 * Copies an energy manager's recharge date and energy into serializable fields. ToEnergyManager
 * rebuilds a manager from those two values.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SerializableEnergyManager
{
	public SerializableDateTime date;

	public int  energy;

	public SerializableEnergyManager(EnergyManager manager){

		date = manager.GetRechargeDate();
		energy = manager.GetEnergy();

	}

	internal EnergyManager ToEnergyManager ()
	{

		return new EnergyManager (date,energy);

	}
}
