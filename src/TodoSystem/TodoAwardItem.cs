using UnityEngine;

namespace TodoSystem
{
    /// <summary>
    /// A finished to-do task in the award list, showing the diamonds a click takes.
    /// </summary>
    public class TodoAwardItem : MonoBehaviour
    {
        public int todo_id;
        public UILabel des_label;
        public UILabel diamond_label;

        public void SetContent(TodoData data)
        {
            todo_id = data.id;
            GameConfigs.TodoList config = GameConfigs.Config.Instance.Get<GameConfigs.TodoList>(todo_id);
            des_label.text = I2.Loc.ScriptLocalization.Get(config.description);
            diamond_label.text = config.diamond.ToString();
        }
    }
}
