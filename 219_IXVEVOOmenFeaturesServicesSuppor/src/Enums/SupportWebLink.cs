/*
 * Numbers the support web link categories 1 to 9 with explicit values, so no named link is zero.
 */
namespace IXVEVO.Omen.Features.Services.Supports.Module.Enums
{
    public enum SupportWebLink
    {
        Troubleshooting = 0x1,
        SecurityViruses = 0x2,
        SoftwareDrivers = 0x3,
        SetupUserGuides = 0x4,
        ProductSpecifications = 0x5,
        AccountRegistration = 0x6,
        WarrantyRepair = 0x7,
        ToolDiagnostics = 0x8,
        ContactHPSupport = 0x9
    }
}
