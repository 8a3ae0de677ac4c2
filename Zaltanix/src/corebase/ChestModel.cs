/*
 * Pairs a player's chest data with its chest template. Both stay null until Init, so reading Id
 * before Init throws NullReferenceException.
 */
namespace zaltanix.corebase {
    /// <summary>
    /// A player's chest joined with its template.
    /// </summary>
    public class ChestModel {
        public ChestDynamicModel data { get; private set; }
        public ChestStaticModel template { get; private set; }

        public string Id {
            get { return data.id; }
        }

        public void Init(ChestDynamicModel data, ChestStaticModel template) {
            this.data = data;
            this.template = template;
        }
    }
}
