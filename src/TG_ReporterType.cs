/// <summary>
/// Lists twelve reporter characters, numbered from zero in declaration order.
/// </summary>
public enum TG_ReporterType {

  ReporterMonica,
  ReporterButler,
  ReporterChip,
  ReporterHugh,
  ReporterMatt,
  ReporterSWAT,

  ReporterBaywatchGirl,
  ReporterFrenchMaid,
  ReporterSchoolGirl,
  ReporterArmyGirl,
  ReporterBusinessGirl,
  ReporterUnityChan
}
