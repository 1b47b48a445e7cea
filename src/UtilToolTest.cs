/*
 * Tries out LitJson's JsonWriter on Start. It writes the array 0–3 into a StringBuilder, then
 * clears the buffer, resets the writer and writes 3–9 as a second array; the output is not read.
 * LitJsonPlayer is a plain three-field data class.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Text;

public class LitJsonPlayer
{
    public string name;
    public string sex;
    public int age;//age
}


public class UtilToolTest : MonoBehaviour
{


    void Start()
    {
        List<int> players = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            players.Add(i);
        }
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteArrayStart();
        foreach (int player in players)
        {
            writer.Write((long)player);
        }

        writer.WriteArrayEnd();
        // Truncating the builder empties the text and Reset clears the writer's state, so the
        // second array starts on an empty buffer.
        sb.Length = 0;
        writer.Reset();
        writer.WriteArrayStart();
        for (int i = 3; i < 10; i++)
        {
            writer.Write((long)i);
        }
        writer.WriteArrayEnd();
    }



    void Update()
    {

    }

}
