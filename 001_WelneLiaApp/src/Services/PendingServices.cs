namespace WelneLia.App.Services;

public sealed class GameOverlayService
{
}

public sealed class ProcessOverlayRuleService
{
}
