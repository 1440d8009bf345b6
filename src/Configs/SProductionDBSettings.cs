/*
 * Settings type for the production database, inheriting DBSettings unchanged.
 */
using GALREVAN.Framework.Common.Configs;

namespace GALREVAN.SProduction.Business.Configs
{
    public class SProductionDBSettings : DBSettings
    {
    }
}
