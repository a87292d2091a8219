// The game's item, mission and quest namespaces, imported by the quest and tutorial scripts.
namespace GARDETRAItem { }
namespace GARDETRAMission { }
namespace GARDETRAQuest { }
