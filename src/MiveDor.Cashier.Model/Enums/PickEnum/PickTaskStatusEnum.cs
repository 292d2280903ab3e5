namespace MiveDor.Cashier.Model.Enums.PickEnum
{
    public enum PickTaskStatusEnum
    {
        /// <summary>
        /// The values follow task progress: 0 not started, 1 picking, 2 completed.
        /// </summary>
        NotStartedYet = 0,
        Picking = 1,
        PickingCompleted = 2,

        // Status names as the pick-task list receives them (parsed by name).
        WAITTOPICK = NotStartedYet,
        SEALING = Picking,
        SUCCEED = PickingCompleted
    }
}
