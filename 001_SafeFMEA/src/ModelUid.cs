/*
 * Pairs a fixed type-name key with a model's Id, so models of different kinds that share an Id
 * still get distinct identifiers.
 */
using SafeFMEA.Models;

public class ModelUid
{
    public string? Key { get; set; }
    public int Id { get; set; }
    /// <summary>
    /// Leaves Key null and Id zero.
    /// </summary>
    public ModelUid() { }

    public ModelUid(ItemModel model)
    {
        Key = "ItemModel"; Id = model.Id;
    }

    public ModelUid(FunctionModel model)
    {
        Key = "FunctionModel"; Id = model.Id;
    }

    public ModelUid(DiagnosticModel model)
    {
        Key = "DiagnosticModel"; Id = model.Id;
    }

    public ModelUid(SafetyMechanismModel model)
    {
        Key = "SafetyMechanismModel"; Id = model.Id;
    }

    public ModelUid(SafetyGoalModel model)
    {
        Key = "SafetyGoalModel"; Id = model.Id;
    }
}
