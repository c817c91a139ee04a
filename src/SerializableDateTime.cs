/*
 * Stores a DateTime as six integer fields that Unity can serialize, and ToDateTime rebuilds it.
 * Fractions of a second and the DateTime kind are not kept.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableDateTime
{
    [SerializeField]
    private int year;
    [SerializeField]
    private int month;
    [SerializeField]
    private int day;
    [SerializeField]
    private int hour;
    [SerializeField]
    private int minute;
    [SerializeField]
    private int second;
    
    /// <summary>
    /// Defaults to the earliest moment DateTime accepts, so ToDateTime works on a default instance.
    /// </summary>
    public SerializableDateTime()
    {
        year = 1;
        month = 1;
        day = 1;
        hour = 0;
        minute = 0;
        second = 0;
    } 

    public SerializableDateTime(DateTime date)
    {
        year = date.Year;
        month = date.Month;
        day = date.Day;
        hour = date.Hour;
        minute = date.Minute;
        second = date.Second;
    }

    public DateTime ToDateTime()
    {
        return new DateTime(year, month, day, hour, minute, second);
    }
}
