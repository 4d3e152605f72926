/*
 * On Awake, looks up a public field named objectName on the target component by reflection and
 * fills it with the shared tip canvas, as its GameObject or its Transform to match the field's
 * type; a missing field or any other type is left alone.
 */
using UnityEngine;
using System.Reflection;
using ZalvoRo;
public class CommonTipCanvasDispatcher : MonoBehaviour {
    public MonoBehaviour targetGameObject;
    public string objectName;

    private void Awake()
    {
        System.Type targetType = targetGameObject.GetType();
        FieldInfo fieldInfo = targetType.GetField(objectName);
        if (fieldInfo != null)
        {
            if (fieldInfo.FieldType.Equals(typeof(GameObject)))
            {
                fieldInfo.SetValue(targetGameObject, GetCommonCanvas().gameObject);
            }
            if (fieldInfo.FieldType.Equals(typeof(Transform)))
            {
                fieldInfo.SetValue(targetGameObject, GetCommonCanvas().transform);
            }
        }

    }

    public Canvas GetCommonCanvas()
    {
        return CommonTipUI.Instance.GetCommonCanvas();
    }
}
