/*
 * Builds a mutable JSON tree from MiniJSON's parsed output and prints it back to text. A node's
 * type field chooses which slot holds its value: f for numbers, b for bools, str for strings, list
 * for arrays, dict for objects. The object constructor recurses through nested lists and
 * dictionaries. Add, AddField and the indexers then edit the tree, and Print walks it depth-first
 * to rebuild text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using MiniJSON;

public class JSONObject
{
    #region enum
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL,
    }
    #endregion
    #region shared data
    public float f;

    public bool b;

    public string str;

    // Lazy-instantiation pattern
    private List<JSONObject> _list;
    public List<JSONObject> list
    {
        get
        {
            // Any read of list, including the int indexer and PrintList, allocates an empty list;
            // code that must not allocate reads _list instead, as the copy constructor does.
            if (_list == null)
            {
                _list = new List<JSONObject>();
            }
            return _list;
        }
    }

    // Lazy-instantiation pattern
    private Dictionary<string, JSONObject> _dict;
    public Dictionary<string, JSONObject> dict
    {
        get
        {
            if (_dict == null)
            {
                _dict = new Dictionary<string, JSONObject>();
            }
            return _dict;
        }
    }

    public Type type;
    #endregion
    #region properties

    public bool IsNull
    {
        get { return type == Type.NULL; }
    }

    public bool IsArray
    {
        get { return type == Type.ARRAY; }
    }
    #endregion

    //////////////////
    // Constructors //
    //////////////////
    #region constructor

    public JSONObject() {}

    /// <summary>
    /// Parses the text with MiniJSON and converts the result through the object constructor.
    /// </summary>
    public JSONObject(string jsonStr)
        : this( Json.Deserialize(jsonStr) ) { }

    public JSONObject(object obj)
    {
        // Numeric types are tested first; anything that is not a number, string, bool or
        // List<object> falls to the object branch.
        if (obj is Int32 ||
            obj is Single ||
            obj is Double ||
            obj is Int64 ||
            obj is Byte ||
            obj is Int16 ||
            obj is UInt32 ||
            obj is SByte ||
            obj is UInt16 ||
            obj is UInt64)
        {
            type = Type.NUMBER;
            // Convert.ToSingle keeps about 7 significant digits, so 16777217 is stored as
            // 16777216.
            f = Convert.ToSingle(obj);
        }
        else if (obj is string)
        {
            type = Type.STRING;
            this.str = (obj as string);
        }
        else if (obj is bool)
        {
            type = Type.BOOL;
            this.b = (bool)obj;
        }
        else if (obj is List<object>)
        {
            type = Type.ARRAY;
            List<object> objList = obj as List<object>;
            // Each element is converted recursively, so nested arrays and objects become nested
            // nodes in the same order.
            foreach (object item in objList)
            {
                JSONObject jsonObj = new JSONObject(item);
                this.list.Add(jsonObj);
            }
        }
        else
        {
            type = Type.OBJECT;
            Dictionary<string, object> objDict = obj as Dictionary<string, object>;
            // A null input, such as a parsed JSON null, reaches here and leaves an empty OBJECT
            // node, which prints as {}.
            if (objDict == null)
            {
                return;
            }

            foreach (KeyValuePair<string, object> pair in objDict)
            {
                JSONObject jsonObj = new JSONObject(pair.Value);
                this.dict[pair.Key] = jsonObj;
            }
        }
    }

    public JSONObject(JSONObject jsonObject)
        : this()
    {
        // A null source leaves a NULL node.
        if (jsonObject == null)
        {
            return;
        }

        this.f = jsonObject.f;
        this.b = jsonObject.b;
        this.str = jsonObject.str;

        // Reads the backing fields so copying never allocates empty collections; the new list and
        // dictionary hold the same child nodes, so edits inside a child show in both copies.
        if (jsonObject._list != null)
        {
            this._list = new List<JSONObject>(jsonObject._list);
        }

        if (jsonObject._dict != null)
        {
            this._dict = new Dictionary<string, JSONObject>(jsonObject._dict);
        }

        this.type = jsonObject.type;
    }

    public JSONObject(JSONObject[] objs)
    {
        type = Type.ARRAY;
        list.Clear();
        list.AddRange(objs);
    }

    public JSONObject(JSONObject.Type t)
    {
        type = t;
    }

    public JSONObject(Dictionary<string, string> dic)
    {
        type = Type.OBJECT;
        foreach (KeyValuePair<string, string> kvp in dic)
        {
            // Every value becomes a STRING node, including a null value.
            JSONObject jso = new JSONObject(Type.STRING);
            jso.str = kvp.Value;
            this.dict.Add(kvp.Key, jso);
        }
    }

    #endregion
    #region add json object

    public void Add(bool val)
    {
        // Boxing routes the value through the object constructor, giving a BOOL or NUMBER node.
        Add(new JSONObject((object)val));
    }
    public void Add(float val)
    {
        Add(new JSONObject((object)val));
    }
    public void Add(string val)
    {
        // Built directly rather than through the object constructor, so a null string still yields
        // a STRING node instead of an empty OBJECT.
        JSONObject obj = new JSONObject(Type.STRING);
        obj.str = val;
        Add(obj);
    }

    public void Add(JSONObject obj)
    {
        // A fresh node becomes an array on its first Add; a node of any other non-array type keeps
        // its type and ignores the value.
        if (type == Type.NULL)
        {
            type = Type.ARRAY;
        }

        if( type == Type.ARRAY){
            list.Add(obj);
        }
    }

    #endregion

    ////////////////////////////////
    // object field manipulations //
    ////////////////////////////////
    #region fields manipulations
    public JSONObject GetField(string name)
    {
        // Returns null both for a missing key and for a node that isn't an object.
        if (this.type == Type.OBJECT && dict.ContainsKey(name))
        {
            return this.dict[name];
        }
        return null;
    }

    public void AddField(string name, bool val)
    {
        AddField(name, new JSONObject((object)val));
    }
    public void AddField(string name, float val)
    {
        AddField(name, new JSONObject((object)val));
    }
    public void AddField(string name, int val)
    {
        AddField(name, new JSONObject((object)val));
    }
    public void AddField(string name, string val)
    {
        // Goes through the object constructor, so a null val adds an empty OBJECT node rather than
        // a STRING.
        AddField(name, new JSONObject((object)val));
    }
    public void AddField(string name, JSONObject obj)
    {
        // Same promotion rule as Add: NULL becomes OBJECT and other types ignore the call; an
        // existing key is overwritten.
        if (this.type == Type.NULL)
        {
            this.type = Type.OBJECT;
        }

        if (this.type == Type.OBJECT)
        {
            this.dict[name] = obj;
        }
    }

    #endregion

    //////////////////////////
    // conversion functions //
    //////////////////////////
    #region conversion
    public Dictionary<string, string> ToDictionary()
    {
        if (this.type == Type.OBJECT)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Only string, number and bool children are kept; array, object and null children are
            // dropped.
            foreach (KeyValuePair<string, JSONObject> pair in this.dict)
            {
                if (pair.Value.type == Type.STRING)
                {
                    result.Add(pair.Key, pair.Value.str);
                }
                else if (pair.Value.type == Type.NUMBER)
                {
                    // float.ToString uses the current culture, so 1.5 may come out as 1,5.
                    result.Add(pair.Key, pair.Value.f.ToString());
                }
                else if (pair.Value.type == Type.BOOL)
                {
                    // bool.ToString gives True or False, not JSON's lowercase form.
                    result.Add(pair.Key, pair.Value.b.ToString());
                }
            }
            return result;
        }
        return null;
    }

    #endregion

    //////////////////////////////
    // indexers and setters     //
    //////////////////////////////
    #region indexers and setters

    public JSONObject this[int index]
    {
        get
        {
            // Checks only the upper bound and not the node type; a non-array node has an empty
            // list, so any index gives null.
            if (list.Count > index)
            {
                return list[index];
            }
            return null;
        }
        set
        {
            // Out-of-range writes are ignored rather than appended.
            if (list.Count > index)
            {
                list[index] = value;
            }
        }
    }

    public JSONObject this[string name]
    {
        get
        {
            if (this.dict.Keys.Contains(name))
            {
                return this.dict[name];
            }
            return null;
        }
        set
        {
            // Writes into dict without changing type, so the value is printed only when the node
            // is OBJECT, or NULL, which also prints as a dictionary.
            this.dict[name] = value;
        }
    }
    #endregion
    /////////////////////////////
    // serialize to a JSON str //
    /////////////////////////////
    #region printing

    public string Print()
    {
        Func<string> func = delegate()
        {
            // Only NUMBER, BOOL, STRING and ARRAY have their own branch; OBJECT and NULL both
            // print as a dictionary, so a NULL node with no fields prints {}.
            if (type == Type.NUMBER)
            {
                return Json.Serialize(f);
            }
            else if (type == Type.BOOL)
            {
                return Json.Serialize(b);
            }
            else if (type == Type.STRING)
            {
                return Json.Serialize(str);
            }
            else if (type == Type.ARRAY)
            {
                return PrintList();
            }
            else
            {
                return PrintDict();
            }
        };
        return func();
    }

    private string PrintList()
    {
        StringBuilder strBuilder = new StringBuilder("[");
        bool isFirst = true;
        // Children print recursively; a list holding the string x and true gives ["x",true].
        foreach (JSONObject js in list)
        {

            if (!isFirst)
            {
                strBuilder.Append(",");
            }
            strBuilder.Append(js.Print());
            isFirst = false;
        }
        strBuilder.Append("]");
        return strBuilder.ToString();
    }

    private string PrintDict()
    {
        StringBuilder strBuilder = new StringBuilder("{");
        bool isFirst = true;
        // Fields come out in the dictionary's enumeration order, each as "key":value, joined by
        // commas.
        foreach (KeyValuePair<string, JSONObject> field in dict)
        {
            if (!isFirst)
            {
                strBuilder.Append(",");
            }
            strBuilder.Append("\"").Append(field.Key).Append("\":").Append(field.Value.Print
                ());
            isFirst = false;
        }
        strBuilder.Append("}");
        return strBuilder.ToString();
    }

    /// <summary>
    /// ToString returns the JSON text, so string concatenation and debuggers show it.
    /// </summary>
    public override string ToString()
    {
        return Print();
    }
    #endregion
}
