/*
 * Whenever the attached Text marks its vertices dirty, swaps every ordinary space for a
 * non-breaking one, in the editor too.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
[ExecuteInEditMode]
public class NonBreakingSpaceTextComponent : MonoBehaviour
{
    public readonly static string no_breaking_space = "\u00A0"; //no-break space，代表不间断空格，其与一般的space不同之处在于其出现的地方无论文本空间如何调整大小，都不会断行，对格式化非常有效
    protected Text text;


    void Awake()
    {
        //获取Text组件
        text = GetComponent<Text>();

        //监听text改变事件
        text.RegisterDirtyVerticesCallback(OnTextChange);
    }

    //监听text改变事件
    public void OnTextChange()
    {
        //当字符串包含空格时，将所有空格替换成"\u00A0"
        if (text.text.Contains(" "))
        {
            // Setting text dirties the vertices again and re-enters this method; the Contains
            // check then finds no space, which ends the cycle.
            text.text = text.text.Replace(" ", no_breaking_space);
        }
    }
}
