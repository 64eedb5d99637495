-- Stand-in for the Welririx platform: the tables of its batch manager and process log.
CREATE SCHEMA IF NOT EXISTS platform;

CREATE TABLE platform.schedule (
	schedulekey serial PRIMARY KEY,
	startingdate timestamp NOT NULL,
	scheduletype varchar(20) NOT NULL,
	serverkey int NOT NULL,
	taskname varchar(100) NOT NULL,
	tasktype varchar(20) NOT NULL,
	moniker varchar(200) NOT NULL,
	taskstatus int NOT NULL,
	createdby varchar(100) NOT NULL,
	keylist text NOT NULL
);

CREATE TABLE platform.batch_log (
	logid serial PRIMARY KEY,
	schedulekey int NOT NULL,
	logdttm timestamp NOT NULL,
	message text NOT NULL
);

CREATE TABLE platform.user_exception (
	exceptionid serial PRIMARY KEY,
	processkey int NOT NULL,
	processtype int NOT NULL,
	exceptiondttm timestamp NOT NULL,
	message text NOT NULL
);

CREATE TABLE platform.system_exception (
	exceptionid serial PRIMARY KEY,
	processkey int NOT NULL,
	processtype int NOT NULL,
	exceptiondttm timestamp NOT NULL,
	severity varchar(20) NOT NULL,
	message text NOT NULL
);
