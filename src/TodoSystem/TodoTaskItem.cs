using UnityEngine;

namespace TodoSystem
{
    public class TodoTaskItem : MonoBehaviour
    {
        public int todo_id;
        public UILabel des_label;
        public UILabel diamond_label;
        public UILabel amount_label;

        public void SetContent(TodoData data)
        {
            todo_id = data.id;
            des_label.text = I2.Loc.ScriptLocalization.Get(GameConfigs.Config.Instance.Get<GameConfigs.TodoList>(todo_id).description);
            diamond_label.text = GameConfigs.Config.Instance.Get<GameConfigs.TodoList>(todo_id).diamond.ToString();
            // Shows progress as "done / needed", e.g. 3 of 5 gives "3 / 5".
            amount_label.text = data.done_count + " / " + GameConfigs.Config.Instance.Get<GameConfigs.TodoList>(todo_id).need_num;
        }
        
    }
}
