/*
 * Looks up the front and left flags of down animations by name from a serialized array. The first
 * call to IsExist or GetData builds a name-keyed dictionary from data, and later calls reuse it,
 * so changes to data after that point are not seen.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DownAnimData
{
    public AnimData[] data;

    protected Dictionary<string, AnimData> table;

    void InitTable()
    {
        this.table = new Dictionary<string, AnimData>();
        if (this.data == null || this.data.Length == 0)
        {
            return;
        }

        for (int i = 0; i < this.data.Length; i++)
        {
            AnimData data = this.data[i];
            if (data == null)
            {
                // Null array slots are skipped.
                continue;
            }

            if (this.table.ContainsKey(data.animName))
            {
                // When a name appears twice, the first entry in the array is kept.
                continue;
            }

            this.table.Add(data.animName, data);
        }
    }

    public bool IsExist(string animName)
    {
        if (this.table == null)
        {
            InitTable();
        }


        return this.table.ContainsKey(animName);
    }

    public void GetData(string animName, out bool isFront, out bool isLeft)
    {
        if (this.table == null)
        {
            InitTable();
        }

        AnimData data = null;
        this.table.TryGetValue(animName, out data);

        if (data != null)
        {
            isFront = data.isFront;
            isLeft = data.isLeft;
        }
        else
        {
            // An unknown name reports both flags as false.
            isFront = false;
            isLeft = false;
        }
    }

    [Serializable]
    public class AnimData
    {
        public string animName;
        public bool isFront;
        public bool isLeft;
    }
}
