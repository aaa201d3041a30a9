/*
 * Lists character types as integer codes, nested inside CharacterID.
 */
using UnityEngine;

public class CharacterID
{
    public enum TypeChar
    {
        girl = 0, apple_1 = 1, apple_2 = 2, apple_3 =3, ant = 4, boy = 5, alligator = 6,hippo = 7,
        monkey =8, mother = 9, rabbit = 10, balloon = 11, alligator_1 = 12, alligator_2 = 13, alligator_3 = 14,
        /// <summary>
        /// ant_1, ant_2 and ant_3 reuse ant's value 4, so all four compare equal, and converting 4
        /// back to a name cannot tell them apart.
        /// </summary>
        a_1 = 15, a_2 = 16, banana_1 = 17, banana_2 = 18, ant_1 = 4, ant_2 =4, ant_3 = 4, owl =19,
        word_a = 20, grandma = 21,character_a = 22,apple_house = 23,banana_house = 24, turtle = 25,
    }
}
