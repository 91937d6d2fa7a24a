/*
 * Registration data for IDb.Register that adds personal details to the authentication fields.
 */
using System;

namespace RalvaZo.Models.Interface;

public interface IDbRegisterInfo : IDbAuthenticateInfo
{
	string IdentNumber { get; }
	string Forenames { get; }
	string Surname { get; }
	DateTime DateOfBirth { get; }
	string Email { get; }
	string Language { get; }
}
