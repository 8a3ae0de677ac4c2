/*
 * Keeps the resources controller handed to its constructor and exposes it read-only.
 */
using zaltanix.resources;

namespace zaltanix.buildings {
    public class BuildingsController {
        public readonly ResourcesController resources;

        public BuildingsController(ResourcesController resources) {
            this.resources = resources;
        }
    }
}
