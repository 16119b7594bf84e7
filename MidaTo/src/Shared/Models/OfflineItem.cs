/*
 * Offline item ids grouped by hundreds: the 400s for goods, the 600s for machines and the 1200s
 * from HSE_QA onward. Members are not declared in value order; for example, TransportOverview 403
 * follows RegisterPoduction 406.
 */
namespace MidaTo.Shared.Models
{
    public enum OfflineItem
    {
        GoodMain = 400,
        RegisterTransportation = 404,
        RegisterConsumption = 405,
        RegisterPoduction = 406,
        TransportOverview = 403,
        GoodsConsumption = 401,
        GoodsProduction = 402,

        Machines = 600,
        FormForMachine = 601,
        MachineTemporaryForms = 608,
        MachineSubmittedForms = 609,

        HSE_QA = 1200,
        FormForProject = 1201,
        SubmitImage = 1202,
        TemporaryForms = 1203,
        SubmittedForms = 1204,
        StandardDeviationsMessage = 1205,
        SubmittedPhotos = 1206
    }
}
