/*
 * Enumerates a gender, with zero as the unknown default value.
 */
using UnityEngine;

//Enums
public enum Gender
{
    UNKNOW = 0,
    MALE = 1,
    FEMALE = 2
}
