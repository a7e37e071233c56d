/*
 * Pairs a success flag with an arbitrary payload. ToString serializes the whole object with
 * Json.NET, so the JSON carries ReturnState and BackInfo as properties.
 */
using Newtonsoft.Json;

namespace CommonLib;

public class ReturnModel
{
    private bool _returnstate;
    private object _backinfo;

    public ReturnModel()
    { }

    public ReturnModel(bool IsSuccefull, object BackObj)
    {
        ReturnState = IsSuccefull;
        BackInfo = BackObj;
    }

    public bool ReturnState
    {
        get { return _returnstate; }
        set { _returnstate = value; }
    }

    public object BackInfo
    {
        get { return _backinfo; }
        set { _backinfo = value; }
    }

    public override string ToString()
    {
        return JsonConvert.SerializeObject(this);
    }
}
