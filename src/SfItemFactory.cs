using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleJSON;
using WelteDor;
#if RSD_SFL_SINGLE_THREAD
#else
#endif // RSD_SFL_SINGLE_THREAD

internal static class SfItemFactory
{
    public static event Action<SfItem> onCreate;

    public static void Initialize()
    {
        if (null != onCreate)
        {
            Delegate[] tDelegates = onCreate.GetInvocationList();
            foreach (var delegator in tDelegates)
            {
                onCreate -= delegator as Action<SfItem>;
            }
        }

        foreach (SfItem item in _StaticItems)
        {
            item.Dispose();
        }
        _StaticItems.Clear();

        SfRsdTable table = SfRsdTable.GetTable("RDItem");
        var e = table.GetEnumerator();
        while (e.MoveNext())
        {
            RDItem data = e.Current as RDItem;
            RDItem origin = data.BaseItem;
            if (data.Index == origin.Index && origin.IsStatic == true)
            {
                Create(data);
            }
        }
    }

    public static JSONClass Serialize(JSONClass json)
    {
        JSONArray items = new JSONArray();
        for (int i = 0, size = _StaticItems.Count; i < size; ++i)
        {
            items.Add(_StaticItems[i].Serialize(new JSONClass()));
        }

        json["items"] = items;
        return json;
    }

    public static void Deserialize(JSONClass json)
    {
        int pos = SfRsdData<RDItemType>.GetHeadPosition();
        while (pos > 0)
        {
            RDItemType type = SfRsdData<RDItemType>.GetNext(ref pos);
            Type itemType = Type.GetType(type.Script);
            if (itemType != null)
            {
                var method = itemType.GetMethod("BeforeDeserialize");
                if (method != null && method.IsStatic == true)
                {
                    method.Invoke(null, null);
                }
            }
        }
        // 저장된 아이템이 있으면 처리한다. Start
        if (json != null)
        {
            JSONArray items = json["items"] as JSONArray;
            if (items != null)
            {
                int endi = items.Count;
                for (int i = 0; i < endi; ++i)
                {
                    JSONClass item = items[i] as JSONClass;
                    if (item == null)
                    {
                        continue;
                    }

                    JSONData index = item["index"] as JSONData;
                    if (index == null)
                    {
                        continue;
                    }

                    RDItem data = SfRsdData<RDItem>.GetAt(index.AsInt);
                    if (data == null)
                    {
                        continue;
                    }

                    SfItem origin = data.BaseItem.Tag as SfItem;
                    if (origin == null)
                    {
                        continue;
                    }
                    try
                    {
                        origin.Data = data;
                        origin.Deserialize(item);
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex.ToString());
                    }
                }
            }
        }
        // 저장된 아이템이 있으면 처리한다. End
        foreach (SfItem item in _StaticItems)
        {
            if (item.Level < -1)
            {
                item.Deserialize(null);
            }
        }

        foreach (SfItem item in _StaticItems)
        {
            item.Initialize();
        }

        pos = SfRsdData<RDItemType>.GetHeadPosition();
        while (pos > 0)
        {
            RDItemType type = SfRsdData<RDItemType>.GetNext(ref pos);
            Type itemType = Type.GetType(type.Script);
            if (itemType != null)
            {
                var method = itemType.GetMethod("AfterDeserialize");
                if (method != null && method.IsStatic == true)
                {
                    method.Invoke(null, null);
                }
            }
        }
    }

    // 아이템설정R에 이미 등록되어 있는 변수들을 순회한다.
    public static List<SfItem>.Enumerator GetEnumerator()
    {
        return _StaticItems.GetEnumerator();
    }

    private static SfItem createInstance(RDItem data)
    {
        Type itemType = Type.GetType(data.Type.Script);
        if (itemType == null)
        {
            itemType = Type.GetType("SfItem");
        }

        return Activator.CreateInstance(itemType, new object[] { data }) as SfItem;
    }

    public static SfItem Create(RDItem data)
    {
        SfItem item;
        RDItem origin = data.BaseItem;
        if (origin != null && origin.IsStatic == true)
        {
            item = origin.Tag as SfItem;
            if (item == null)
            {
                item = createInstance(data);

                origin.Tag = item;
                _StaticItems.Add(item);

                if (null != onCreate) onCreate(item);
            }
        }
        else
        {
            item = createInstance(data);
            if (null != onCreate) onCreate(item);
        }

        return item;
    }

    // 아이템설정R에 이미 등록되어 있는 변수라면 해당 변수를 구하고 아니면 null을 리턴한다.
    public static SfItem Find(RDItem data)
    {
        RDItem origin = data.BaseItem;
        if (origin != null && origin.IsStatic == true)
        {
            return origin.Tag as SfItem;
        }

        return null;
    }

    private static List<SfItem> _StaticItems = new List<SfItem>();
}
