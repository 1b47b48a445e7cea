/// <summary>
/// Holds an ID and an object ID; the two-argument constructor also derives the template ID through
/// ObjectUtil.
/// </summary>
public class ObjData : ObjAttribute
{
    public int mID;
    public int mObjID;
    public int mTempID;

    public ObjData(int ID, int objID)
    {
        mID = ID;
        mObjID = objID;
        mTempID = ObjectUtil.ObjectId2TemplateId(objID);
    }

    public ObjData()
    {

    }
}
