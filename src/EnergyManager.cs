using UnityEngine;
using System;

public class EnergyManager {

	//Variable para indicar cada cuánto tiempo se recarga la energía 15 minutos
	const int rechargeTime=900;
	//Variable para saber cuanta energía hay en el nivel
	int quantity = 10;
	//Fecha de cuando se obtuvo la última recarga de energía
	System.DateTime rechargeDate;
	//variable para comprobar si se están recargando cada cierto tiempo la energía
	bool _recharging=false;
	//cantidad máxima de energía que se puede llenar
	int maxQuantity;
	//Evento de energía gastada
	public delegate void EnergyEventHandler(int energy, int time);
	public static event EnergyEventHandler onEnergySpent;
	public static event EnergyEventHandler onEnergyGain;

	//Constructor por defecto con la energía a 10
	public EnergyManager ()
	{
		quantity = 10;
	}

	public EnergyManager (int energy,int maxEnergy)
	{
		quantity = energy;
		maxQuantity = maxEnergy;
		rechargeDate = GlobalDateTime.GetOnlineDateTime ();
	}

    //Constructor con parámetros
	public EnergyManager(SerializableDateTime time,int energy) {
		quantity = energy;
		rechargeDate = time.ToDateTime ();
		// maxQuantity is still 0 here, so no refill is applied until SetEnergy sets the maximum.
		CheckForRecharges ();
	}

	public void SetRechargeDate(SerializableDateTime date){

		rechargeDate = date.ToDateTime();

	}

	public void SetEnergy(int energy,int maxEnergy = -1){

		// With the default maxEnergy of -1 this branch never runs. Otherwise it spends the gap
		// before quantity is overwritten with energy.
		if (energy < maxEnergy) {
			WasteEnergyPoint (maxEnergy - energy);
		} 

		quantity = energy;
		maxQuantity = maxEnergy;
		CheckForRecharges ();

	}

	public void WasteEnergyPoint(int amount){
		
		// The refill clock starts only when spending from a full bar, so a partial bar keeps its
		// running timer.
		if (quantity == maxQuantity && maxQuantity != 0) {
			_recharging = true;
			rechargeDate = GlobalDateTime.GetOnlineDateTime ();
		}
		//Comprobamos que la cantidad no sea negativa
		if (quantity > 0) {
			quantity -= amount;
			if (quantity < 0) {
				quantity = 0;
			}
			if(onEnergySpent != null){
				onEnergySpent(quantity,GetTimeToRecharge());
			}
		}

	}
		
	public TimeSpan GetTimeToFullCharge(){

		// Counts whole intervals for the hearts still missing after the next one, plus the seconds
		// left on the current one. With maxHearts 5, hearts 2 and 300 s left, that is 300 + 900*2
		// = 2100 s. The result does not depend on rechargeDate.
		DateTime fullChargeDate = rechargeDate.AddSeconds (GetTimeToRecharge () + rechargeTime * (DataSaver.instance.maxHearts - (DataSaver.instance.hearts+1)));

		return fullChargeDate - rechargeDate;

	}

	public void RechargeEnergy(int amount){

		quantity += amount;
		_recharging = quantity < maxQuantity; 
		rechargeDate = GlobalDateTime.GetOnlineDateTime ();
		DataSaver.instance.hearts += amount;
		if (onEnergyGain != null) {
			onEnergyGain(quantity,GetTimeToRecharge ());
		}
	
	}

	public void RechargeEnergyToMax(){
		if (quantity < maxQuantity) {
			quantity = maxQuantity;
			if(onEnergyGain != null){
				onEnergyGain(quantity,GetTimeToRecharge());
			}
		}
	}

	public int GetEnergy(){

		return quantity;
	}

	public int GetTimeToRecharge(){

		if (quantity < maxQuantity) {
			// Can go to zero or below once an interval has passed without CheckForRecharges
			// running; UpdateTime relies on that.
			return rechargeTime - (int)(GlobalDateTime.GetOnlineDateTime ().Subtract (rechargeDate).TotalSeconds);
		}
		return rechargeTime;
	
	}

	internal bool IsRecharging ()
	{
		return _recharging;
	}

	internal void PauseUpdate ()
	{
		_recharging = false;
	}

	internal void UpdateTime ()
	{
		int secondsLeft = GetTimeToRecharge ();
		if (secondsLeft <= 0 && quantity < maxQuantity) {
			CheckForRecharges ();
		} else { 
			if(onEnergyGain != null){
				onEnergyGain(quantity,secondsLeft);
			}
		}
	}
	/// <summary>
	/// Sets the count without touching the refill clock or the saved data.
	/// </summary>
	internal void SetEnergy(int energy){
		quantity = energy;
		if (onEnergyGain != null) {
			onEnergyGain(quantity,rechargeTime);
		}
	}

	internal void CheckForRecharges(){
		if (quantity < maxQuantity) {
			// Whole intervals elapsed since rechargeDate; integer division drops the partial
			// interval, so 1900 s gives intervals = 2.
			int intervals = (int)(GlobalDateTime.GetOnlineDateTime ().Subtract (rechargeDate).TotalSeconds) / rechargeTime;
			if (intervals > 0) {
				if ((quantity + intervals) >= maxQuantity) {
					quantity = maxQuantity;
					// When full, the saved count is set from maxHearts, not from quantity.
					DataSaver.instance.hearts = DataSaver.instance.maxHearts; 
				} else {
					quantity += intervals;
					DataSaver.instance.hearts = quantity;
					int seconds = ((int)(GlobalDateTime.GetOnlineDateTime ().Subtract (rechargeDate).TotalSeconds)) % rechargeTime;
					int minutes = seconds / 60;
					seconds -= (minutes * 60);
					// Moves rechargeDate to now minus the leftover seconds, so the partial
					// interval keeps counting. With 1900 s elapsed, 100 s carry over and the next
					// heart comes 800 s later.
					rechargeDate = rechargeDate.Add (GlobalDateTime.GetOnlineDateTime ().Subtract (rechargeDate)).Subtract (new System.TimeSpan (0, minutes, seconds));
				}
				DataSaver.instance.SaveData ();
				if (FacebookManager.Instance.IsUserLogged ()) {
					DataBaseManager.Instance.UpdateUserData (false);
				}
				if (onEnergyGain != null) {
					onEnergyGain (quantity, GetTimeToRecharge ());
				}
			} else {
				UpdateTime ();
			}
			if (quantity < maxQuantity) {
				_recharging = true;
			}
		} else {
			_recharging = false;
			UpdateTime ();
		}
	}
	internal SerializableDateTime GetRechargeDate(){

		return new SerializableDateTime (rechargeDate);
	}

}
